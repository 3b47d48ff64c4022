/*
 * Turns a text label into a single-line editor. While the widget has focus, OnKey edits the text
 * and a cursor index, and Enter raises TextEntered. Render draws the label texture and then a
 * fading cursor line, placed by measuring the text before the cursor.
 */
using System;
using System.Collections.Generic;
using Tao.OpenGl;
using Talnetec.Video;
using Talnetec.Core.Math3d;
using System.Drawing;

namespace Talnetec.Video.Widgets {
	public class LineEdit : TextLabel {
		public delegate void TextEnteredEventHandler( object sender, TextEnteredEventArgs args );
		private TextEnteredEventHandler TextEnteredHandler;
		public event TextEnteredEventHandler TextEntered {
			add { TextEnteredHandler += value; }
			remove { TextEnteredHandler -= value; }
		}

		private int cursorPos = 0;
		DateTime timeStart;
		public LineEdit() {
			Alignment = Align.Left;
			DrawBorder = true;
			timeStart = DateTime.Now;
		}

		public LineEdit( Widget parent )
			: base( parent ) {
			Alignment = Align.Left;
			DrawBorder = true;
			timeStart = DateTime.Now;
		}

		protected SizeF CursorLocation() {
			SizeF size = new SizeF();

			// The index can outlive a shorter text, for example after Escape clears it, so it is
			// clamped before Substring.
			if( cursorPos > text.Length ) cursorPos = text.Length;
			string cursorText = text.Substring( 0, cursorPos );
			StringFormat format = new StringFormat( StringFormat );
			// MeasureTrailingSpaces makes a prefix ending in spaces measure wider, so the cursor
			// moves after typing a space.
			format.FormatFlags = format.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;

			SizeF totalSize = new SizeF( Size.X, Size.Y );
			size = gfx.MeasureString( cursorText, font, totalSize, format );
			format.Dispose();

			//No text. Humour me
			if( cursorPos == 0 ) {
				size = gfx.MeasureString( " ", font );

			}

			return size;
		}

		public override void OnKey( KeyState state ) {
			//get out immediately if we don't have focus
			if( !Focused ) return;

			char c = (char)state.Key;

			if( state.Key == Key.BackSpace ) {
				Backspace();
			} else if( state.Key == Key.ArrowLeft ) {
				MoveLeft();
			} else if( state.Key == Key.ArrowRight ) {
				MoveRight();
			} else if( state.Key == Key.Home ) {
				MoveHome();
			} else if( state.Key == Key.End ) {
				MoveEnd();
			} else if( state.Key == Key.Escape ) {
				Text = "";
			} else if( state.Key == Key.Delete ) {
				Delete();
			} else if( state.Key == Key.Enter ) {
				Enter();
			} else if( c != 255 ) {

				string key = "";
				key += c;
				// Inserting through the Text property marks the label for redraw and raises
				// TextChanged before the cursor advances past the new character.
				this.Text = this.text.Insert( cursorPos, key );
				cursorPos += 1;
			}
		}



		public void Enter() {
			if( TextEnteredHandler != null )
				TextEnteredHandler( this, new TextEnteredEventArgs( text ) );
		}

		public void Backspace() {
			if( text.Length > 0 ) {
				// At cursor 0 there is nothing before the cursor, so nothing is removed.
				int newCursorPos = cursorPos - 1;
				if( newCursorPos < 0 ) return;
				this.Text = text.Remove( cursorPos - 1, 1 );
				cursorPos = newCursorPos;
			}
		}

		public void Delete() {
			// Removes the character after the cursor; the cursor index stays put.
			if( cursorPos < text.Length ) {
				this.Text = text.Remove( cursorPos, 1 );
			}
		}

		public void MoveLeft() {
			cursorPos--;
			if( cursorPos < 0 ) cursorPos = 0;
		}

		public void MoveRight() {
			cursorPos++;
			if( cursorPos > text.Length ) cursorPos = text.Length;
		}

		public void MoveHome() {
			cursorPos = 0;
		}

		public void MoveEnd() {
			cursorPos = text.Length;
		}

		protected void renderCursor() {
			if( !Focused ) return;
			SizeF cursorLocation = CursorLocation();
			// Fraction of the current blink period, from 0 up to 1: with an interval of 500 ms and
			// 1250 ms elapsed it is 0.5, so the cursor colour is scaled to half.
			float time = (float)( ( DateTime.Now - timeStart ).TotalMilliseconds % Style.CursorBlinkInterval ) / Style.CursorBlinkInterval;
			Vec4 cursorColor = Style.TextCursorColor * ( 1.0f - time );
			Gl.glBegin( Gl.GL_LINES );
			cursorColor.glColor();
			// A vertical line at the measured prefix width, from the top down to the measured text
			// height, in the widget's local coordinates.
			Gl.glVertex2f( cursorLocation.Width, 0.0f );
			Gl.glVertex2f( cursorLocation.Width, cursorLocation.Height );
			Gl.glEnd();
		}

		public override void Render() {
			base.Render();
			renderCursor();
		}
	}
}
