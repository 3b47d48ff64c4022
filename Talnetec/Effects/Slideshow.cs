/*
 * Shows up to nine textures as a slideshow. The slide is chosen by evaluating the Index expression
 * at the current Timer and scaling it by the number of textures that are set. With the 'blend'
 * transition, the following slide is drawn over the current one with an alpha equal to the
 * fractional part of that scaled index, so the two cross-fade as the index rises.
 */
using System;
using System.ComponentModel;

using OpenTK;
using OpenTK.Graphics.OpenGL;

using Talnetec.Core;

namespace Talnetec.Effects
{
	public class Slideshow : Effect
	{
		private string transition = "blend";
		Parser index = new Parser("0.9");
		private Texture texture1 = null;
		private Texture texture2 = null;
		private Texture texture3 = null;
		private Texture texture4 = null;
		private Texture texture5 = null;
		private Texture texture6 = null;
		private Texture texture7 = null;
		private Texture texture8 = null;
		private Texture texture9 = null;

		[Parameter]
		[Description("Use 'plain' or 'blend'")]
		[DefaultValue("blend")]
		public string Transition {
			get {
				return this.transition;
			}
			set {
				// Only the two names that Draw's switch handles are accepted; any other value
				// throws Error and leaves the old transition in place.
				if (value != "plain" && value != "blend") {
					throw new Error("Must be 'plain' or 'blend'");
				}
				this.transition = value;
			}
		}

		[Parameter]
		[DefaultValue(typeof(Parser), "0")]
		public Parser Index {
			get {
				return this.index;
			}
			set {
				this.index = value;
			}
		}

		[Parameter]
		public Texture Texture1 {
			get {
				return this.texture1;
			}
			set {
				this.texture1 = value;
			}
		}

		[Parameter]
		public Texture Texture2 {
			get {
				return this.texture2;
			}
			set {
				this.texture2 = value;
			}
		}

		[Parameter]
		public Texture Texture3 {
			get {
				return this.texture3;
			}
			set {
				this.texture3 = value;
			}
		}

		[Parameter]
		public Texture Texture4 {
			get {
				return this.texture4;
			}
			set {
				this.texture4 = value;
			}
		}

		[Parameter]
		public Texture Texture5 {
			get {
				return this.texture5;
			}
			set {
				this.texture5 = value;
			}
		}

		[Parameter]
		public Texture Texture6 {
			get {
				return this.texture6;
			}
			set {
				this.texture6 = value;
			}
		}

		[Parameter]
		public Texture Texture7 {
			get {
				return this.texture7;
			}
			set {
				this.texture7 = value;
			}
		}

		[Parameter]
		public Texture Texture8 {
			get {
				return this.texture8;
			}
			set {
				this.texture8 = value;
			}
		}

		[Parameter]
		public Texture Texture9 {
			get {
				return this.texture9;
			}
			set {
				this.texture9 = value;
			}
		}

		/// <summary>
		/// The slot number is 1-based and truncated to an int, so any value from 1.0 up to just
		/// below 2.0 returns texture1. Any value outside 1 to 9 throws, and an empty slot is
		/// returned as null.
		/// </summary>
		private Texture getTexture(double index) {
			switch ((int)index) {
			case 1: return texture1;
			case 2: return texture2;
			case 3: return texture3;
			case 4: return texture4;
			case 5: return texture5;
			case 6: return texture6;
			case 7: return texture7;
			case 8: return texture8;
			case 9: return texture9;
			default: throw new Error("gettexture index out of range, this is impossible to do. add the developer or the compiler builder guy to the people to kill list (requested index was [" + index + "])");
			}
		}

		/// <summary>
		/// Texture coordinate v = 0 is placed at the top edge (y = 1), so the first row of the
		/// image appears at the top.
		/// </summary>
		private void drawSquare()
		{
			GL.Begin(BeginMode.Quads);
			GL.TexCoord2(0,0); GL.Vertex2(-1,  1);
			GL.TexCoord2(1,0); GL.Vertex2( 1,  1);
			GL.TexCoord2(1,1); GL.Vertex2( 1, -1);
			GL.TexCoord2(0,1); GL.Vertex2(-1, -1);
			GL.End();
		}

		public Slideshow ()
		{

		}

		public override void Initialize()
		{

		}

		public override object Draw()
		{
			// this assumes that if a texture is null there are no textures after that.
			float num = 0;
			if (texture1 != null) num++;
			if (texture2 != null) num++;
			if (texture3 != null) num++;
			if (texture4 != null) num++;
			if (texture5 != null) num++;
			if (texture6 != null) num++;
			if (texture7 != null) num++;
			if (texture8 != null) num++;
			if (texture9 != null) num++;

			index.SetVar(0, Timer);
			
			GL.PushMatrix();
			GL.LoadIdentity();
			GL.Enable(EnableCap.Texture2D);
			
			// Worked example with 4 textures and index 0.9: img = 3.6, and Floor(3.6 % 4) + 1 = 4
			// selects texture4. The next slide is Floor(4.6 % 4) + 1 = 1, so the sequence wraps
			// around. An index running from 0 to 1 passes through every slide once, and Abs makes
			// a negative index behave like the matching positive one.
			var img = System.Math.Abs(index.Get(Timer) * num);
			getTexture(System.Math.Floor(img % num) + 1).Bind();
			GL.Color4(1f, 1f, 1f, 1f);
			drawSquare();
			switch (transition) {
			case "plain": break;
			case "blend":
				setBlend();
				getTexture(System.Math.Floor((img + 1) % num) + 1).Bind();
				// The alpha is the fractional part of img, 0.6 in the example. The next slide
				// becomes fully opaque just as img reaches the next integer, where it then becomes
				// the base slide.
				GL.Color4(1d, 1d, 1d, img - System.Math.Floor(img));
				drawSquare();
				break;
			default: throw new Error("you can not do : " + transition + " as a transition");
			}
			 
			// Restores the matrix pushed above; Texture2D is left enabled.
			GL.PopMatrix();

			return 0;
		}
	}
}
