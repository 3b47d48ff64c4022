/*
 * Draws a texture as a radial blur: many translucent, additively blended copies are offset around
 * a circle. The timer value feeds both expressions as variable 0 and also turns the circle.
 * Defining DEBUG keeps the constructor's Debug.WriteLine call active.
 */
#define DEBUG

using System;
using System.Diagnostics;


using Talnetec.Core;

using OpenTK.Graphics;




namespace Talnetec.Effects {
    public class LayerBlur : Effect {

		[Parameter]

		public Texture texture;

		[Parameter]

		public float timer;

        [Parameter]
		public Parser radius = new Parser("s(t*0.0002)*0.03");

        [Parameter]
		public Parser steps = new Parser("34");


        public LayerBlur() {
            
            Debug.WriteLine("Layer constructor called");
        }




        public override Object Draw() {

			
			radius.SetVar (0, timer);
            steps.SetVar (0, timer);

			GL.PushMatrix();


			// Maps the unit square onto the viewport, so the quads below use coordinates from 0 to
			// 1. PushMatrix and PopMatrix restore the previous matrix.
			GL.Ortho(0, 1, 0, 1, 100, -100);



			texture.Bind ();
			
			GL.Enable( EnableCap.Blend );
			// With additive blending and alpha of 1/steps, the copies add up to about the
			// texture's full brightness.
			GL.BlendFunc( BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One );
			
			float alpha = 1/steps.Calculate ();
			float blur = radius.Calculate (); 
			GL.Color4 (1f,1f,1f,alpha);
			
			GL.Enable (EnableCap.Texture2D);
			GL.Begin(BeginMode.Quads);
			// With steps at 34, alpha is about 0.0294, so about 34 copies are spread evenly around
			// a circle whose radius is blur.
			for (float i=0;i<1;i+=alpha) {
				float posx = (float)Math.Sin (i*2*Math.PI + 0.001f*timer) * blur;
				float posy = (float)Math.Cos (i*2*Math.PI + 0.001f*timer) * blur;
				// Each quad grows by the absolute value of blur on every side.
				float magic = Math.Abs (blur); 
				GL.TexCoord2 (0,1);GL.Vertex2 (0-magic+posx, 0-magic+posy);
				GL.TexCoord2 (1,1);GL.Vertex2 (1+magic+posx, 0-magic+posy);
				GL.TexCoord2 (1,0);GL.Vertex2 (1+magic+posx, 1+magic+posy);
				GL.TexCoord2 (0,0);GL.Vertex2 (0-magic+posx, 1+magic+posy);
			}
			
			
			

			GL.End();

			GL.PopMatrix();
			return 0;
		}
	}
}
