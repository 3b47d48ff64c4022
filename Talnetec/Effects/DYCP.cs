/*
 * Scrolls a line of text as a row of bitmap-font characters that bob vertically, each drawn as a
 * textured quad cut from a 16-by-8 glyph grid in the Font texture. Draw passes Timer into the
 * Speed, Position and CharacterCount expressions and scrolls by Speed times Timer. It picks each
 * character from Text by its scroll offset and maps it to a grid cell through getIndex.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;


namespace Talnetec.Effects
{
	public class Dycp : Effect
	{
		Texture font;
		[Parameter]
		public Texture Font
		{
			get { return font; }
			set { font = value; }
		}

		Parser position = new Parser("sin(x+t)");
		[Parameter]
		[DefaultValue(typeof(Parser), "sin(x+t)")]		
		public Parser Position
		{
			get { return position; }
			set { position = value; }
		}

		Parser characterCount = new Parser("16");
		[Parameter]
		[DefaultValue(typeof(Parser), "16")]
		public Parser CharacterCount
		{
			get { return characterCount; }
			set { characterCount = value; }
		}


		Parser speed = new Parser("10");
		[Parameter]
		[DefaultValue(typeof(Parser), "10")]
		public Parser Speed
		{
			get { return speed; }
			set { speed = value; }
		}


		string text = "moehaha! guideline roeleert '; drop database --";
		[Parameter]
		[DefaultValue("moehaha! guideline roeleert '; drop database --")]
		public string Text
		{
			get { return text; }
			set { text = value; }
		}


		/// <summary>
		/// Glyph layout of the font texture: 8 rows of 16 characters, listed in the order the cells
		/// appear in the image from the top row down.
		/// </summary>
		private string[] charIndex = new string[]
		{
			"````````````````",
			"````````````````",
			" !\"#$%&'()*+,-./",
			"0123456789:;<=>?",
			"@ABCDEFGHIJKLMNO",
			"PQRSTUVWXYZ[\\]^_",
			" abcdefghijklmno",
			"pqrstuvwxyz`|```" };

		/// <summary>
		/// Returns row times 16 plus column for the first row that contains c, so 'A' in row 4,
		/// column 1 gives 65; a character found in no row gives 0.
		/// </summary>
		private int getIndex(char c)
		{
			int index = 0;
			foreach (String text in charIndex)
			{
				if (text.Contains("" + c))
				{
					return index + text.IndexOf(c);
				}
				index += text.Length;
			}
			return 0;
		}
		

		
		public override object Draw()
		{
			// set variable zero for all set parsers and get their values
			speed.SetVar(0, Timer);
			position.SetVar(0, Timer);
			characterCount.SetVar(0, Timer);

			float effTime = speed.Get(Timer) * Timer;
			float chsize =16; 
			float chcount = 8;
			float chtotal = chsize * chcount;

			font.Bind();
			GL.Enable(EnableCap.Texture2D);
			GL.Disable(EnableCap.DepthTest);
			setBlend();

			float cc = characterCount.Get(Timer);
			for (float i = 0.0f; i < cc; i+= 1.0f)
			{
				double charTimer = (effTime + i);
				// Characters sit 2 units apart. All of them shift left by up to 2 units as the
				// fraction of effTime runs from 0 to 1, at which point the text advances by one
				// character.
				float x = i*2f + 2f * (1f - (effTime % 1f)); //position in grid (char space)
				double c = getIndex(text[(int)Math.Floor(charTimer) % text.Length]) / chtotal; //char mapping

				position.SetVar(1, x / cc); 
				GL.PushMatrix();
				GL.LoadIdentity();
				GL.Scale(1.0 / cc, 1.0/cc, 1.0);
				GL.Translate(x - cc, position.Get(Timer) * cc, 0);
		
				// u is the glyph column over 16 and v is the row counted from the bottom; for
				// index 65, u = 1/16 and v = 1 - 4/8 - 1/8 = 0.375.
				double u = Math.Floor((c % 1.0) * chtotal % chsize) / chsize;
				double v = (1-Math.Floor(((c % 1.0) * chtotal) / chsize) / chcount - (1/chcount))%1.0;
				GL.MatrixMode(MatrixMode.Modelview);
				GL.Begin(BeginMode.Quads);
				GL.TexCoord2(u, v); GL.Vertex2(-1, -1);
				GL.TexCoord2(u + 1.0 / chsize, v); GL.Vertex2(1, -1);
				GL.TexCoord2(u + 1.0 / chsize, v + 1.0 / chcount); GL.Vertex2(1, 1);
				GL.TexCoord2(u, v + 1.0 / chcount); GL.Vertex2(-1, 1);
				GL.End();
				GL.PopMatrix();
			}
			
			return 0;
		}
	}
}
