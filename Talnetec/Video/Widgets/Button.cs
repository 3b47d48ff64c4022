/*
 * Implements a clickable button and a toggling check button on top of Widget. Mouse-down inside
 * the local area sets the pressed flag and raises PressedEvent. The matching mouse-up raises
 * ReleasedEvent, and if the pointer is still inside it also raises ClickedEvent and starts a
 * fade-out. Each frame, Update turns the pressed flag (or, for CheckButton, the checked flag) into
 * the background colour.
 */
using System;
using Talnetec.Core.Math3d;

namespace Talnetec.Video.Widgets {
	public class Button : Widget {
        protected TextLabel textLabel;
        public delegate void ButtonEventHandler( object sender, EventArgs args );
        private ButtonEventHandler ClickedHandler;
        public event ButtonEventHandler ClickedEvent {
            add { ClickedHandler += value; }
            remove { ClickedHandler -= value; }
        }
        private ButtonEventHandler PressedHandler;
        public event ButtonEventHandler PressedEvent {
            add { PressedHandler += value; }
            remove { PressedHandler -= value; }
        }
        private ButtonEventHandler ReleasedHandler;
        public event ButtonEventHandler ReleasedEvent {
            add { ReleasedHandler += value; }
            remove { ReleasedHandler -= value; }
        }
        public string Text {
            get { return textLabel.Text; }
            set { textLabel.Text = value; }
        }

		protected bool pressed = false;
		public Button( Widget parent ) : base( parent ) {
            textLabel = new TextLabel( this );
            textLabel.Position = new Vec2( 1, 1 );
            // Each handler starts with dummyHandler attached, so the events are later invoked
            // without null checks.
            ClickedHandler += new ButtonEventHandler( dummyHandler );
			PressedHandler += new ButtonEventHandler( dummyHandler );
			ReleasedHandler += new ButtonEventHandler( dummyHandler );

            DrawBackground = true;
            DrawBorder = true;

			Size = Style.LabelSize;
		}

		public override void OnMouseButtonDown( Vec2 pos, MouseButtonState state ) {
			if( !Visible ) return;
			// Only button one pressed inside the local area arms the button; the base handler runs
			// either way.
			if( state.Button1Down && LocalArea.Hit( pos ) ) {
				pressed = true;
				PressedHandler( this, new EventArgs() );
			}

			base.OnMouseButtonDown( pos, state );
		}

		public override void OnMouseButtonUp( Vec2 pos, MouseButtonState state ) {
			if( !Visible ) return;
			// Release fires whenever an armed button sees button one up, even outside; Clicked
			// needs the pointer back inside the local area, so dragging off cancels the click.
			if( !state.Button1Down && pressed ) {
				pressed = false;
				ReleasedHandler( this, new EventArgs() );
				if( LocalArea.Hit( pos ) ) {
					ClickedHandler( this, new EventArgs() );
                    FadeOutStart();
                }
			}

			base.OnMouseButtonUp( pos, state );
		}

        public override void OnResize() {
            // Keeps the label inset one unit on every side, matching its position of (1,1): a 100
            // by 20 button gets a 98 by 18 label.
            textLabel.Size = new Vec2( Size.X - 2, Size.Y - 2 );
        }

		public override void Update() {
			// While held the background is light; otherwise FadeOutColor picks between the light
			// and dark shades.
			if( pressed ) Style.BackgroundColor = Style.BackgroundLight;
			else Style.BackgroundColor = FadeOutColor( Style.BackgroundLight, Style.BackgroundDark );
		}

    }

    public class CheckButton : Button {
        protected bool check = false;
        public bool Checked {
            get {
                return check;
            }
            set {
                check = value;
            }
        }

        public CheckButton( Widget parent )
            : base( parent ) {
            // handleClick is added after the base constructor's dummyHandler, so the check state
            // flips on every completed click.
            ClickedEvent += new ButtonEventHandler( handleClick );
            DrawBackground = true;
            DrawBorder = true;
        }

        private void handleClick( object sender, EventArgs args ) {
            check = !check;
        }

        public override void Update() {
            // Same as Button.Update but keyed to the checked state instead of the pressed state.
            if( check ) Style.BackgroundColor = Style.BackgroundLight;
            else Style.BackgroundColor = FadeOutColor( Style.BackgroundLight, Style.BackgroundDark );
        }
    }
}
