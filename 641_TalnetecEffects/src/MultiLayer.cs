/*
 * Draws a textured unit quad several times on top of itself, blending each layer with its own
 * texture offset and opacity. The `Parser` expressions get the timer as variable 0 and, per layer,
 * the layer fraction `a` in [0,1) as variable 1.
 */
using System;
using Talnetec.Core;
using OpenTK.Graphics;

namespace Talnetec.Effects
{
	public class MultiLayer : Effect
	{
		[Parameter]
		public Texture texture;
		[Parameter]
		public Single timer;
		
		[Parameter]
		public Parser u = new Parser("0.1");
		[Parameter]
		public Parser v = new Parser("0.1");
		
		[Parameter]
		public Parser su = new Parser("0.1");
		[Parameter]
		public Parser sv = new Parser("0.1");
		
		[Parameter]
		public Parser alpha = new Parser("1-x");
		[Parameter]
		
		public Parser steps = new Parser("5");
		
		
		public MultiLayer ()
		{
			Console.WriteLine ("multi layer constructor called");
		}
		
		public override object Draw ()
		{
			u.SetVar (0, timer);
			v.SetVar (0, timer);
			
			steps.SetVar (0, timer);
			
			GL.PushMatrix ();
			
			// Maps the unit square onto the viewport, so the quad below covers it.
			GL.Ortho (0.0, 1, 0.0, 1, 100, -100);
			
			texture.Bind ();
			
			
			GL.Enable (EnableCap.Blend);
			GL.BlendFunc (BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);		
				
			// The number of steps gives the layer spacing: steps 5 gives inc 0.2, so `a` runs 0,
			// 0.2 … 0.8.
			Single inc = 1f / steps.Calculate ();
			
			GL.Enable (EnableCap.Texture2D);
			GL.Begin (BeginMode.Quads);
			
			for (Single a = 0; a < 1.0f; a +=inc) {		
				u.SetVar (1, a);
				v.SetVar (1, a);
				alpha.SetVar (1, a);
				
				Single u_ = u.Calculate ();
				Single v_ = v.Calculate ();
				Single alpha_ = alpha.Calculate ();
				
				GL.Color4 (1.0f, 1.0f, 1.0f, alpha_);
				
				// Adding u_/v_ to every corner scrolls the sampled texture region for this layer.
				GL.TexCoord2(0.0f + u_, 1.0f + v_); GL.Vertex2(0,0);
	    		GL.TexCoord2(1.0f + u_ ,1.0f + v_); GL.Vertex2(1,0);
	    		GL.TexCoord2(1.0f + u_, 0.0f + v_); GL.Vertex2(1,1);
	    		GL.TexCoord2(0.0f + u_, 0.0f + v_); GL.Vertex2(0,1);
				
			}
			
			GL.End ();
			GL.PopMatrix ();
			
			return 0;
		}
	}
}
