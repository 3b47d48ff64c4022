/*
 * Draws the bound texture as a grid of quads, each cell moved, rotated and offset by its own
 * expressions. Every Parser gets timer in slot 0; inside the loops, y goes into slot 2 and x into
 * slot 1 before Calculate. Matrix pushes and pops are balanced.
 */
using Talnetec.Core;
using System.ComponentModel;
using OpenTK.Graphics;
using OpenTK;
namespace Talnetec.Effects
{
public class Blokjes : Effect
{
	[Parameter(Description="# of horizontal blocks")]
	public Parser width = new Parser("32");
	
	[Parameter(Description="# of vertical blocks")]
	public Parser height = new Parser("32");

	[Parameter(Description="x ofs per block")]
	public Parser center_x = new Parser("32");
	[Parameter(Description="y ofs per block")]
	public Parser center_y = new Parser("32");
	
	
	[Parameter(Description="angle of the blocks")]
	public Parser angle = new Parser("32");
	[Parameter(Description="spacing between thte blocks")]
	public Parser spacing = new Parser("32");
	[Parameter(Description="texture object")]
	public Texture texture = Manager<Texture>.Get("default");
	[Parameter(Description="the timer")]
	public float timer = 0;
	public override object Draw()
	{
		width.SetVar(0,timer);
		height.SetVar(0,timer);
		angle.SetVar(0,timer);
		spacing.SetVar(0,timer);
		
		center_x.SetVar(0,timer);
		center_y.SetVar(0,timer);
		
		GL.MatrixMode(MatrixMode.Projection);
		GL.PushMatrix();
		GL.LoadIdentity();
		
		float w = width.Calculate();
		float h = height.Calculate();
		float s = spacing.Calculate();
		
		
		// Cell size, e.g. width 32 gives o0 = 0.03125, so x steps 0, 0.03125, ... for about 32
		// columns.
		float o0 = 1.0f / w;
		float o1 = 1.0f / h;
		
		
		GL.MatrixMode(MatrixMode.Modelview);
		GL.PushMatrix();
		GL.LoadIdentity();
		
		GL.Ortho(-0.5,0.5-o0,0.5,-0.5+o1,100f,-100f);
		
		texture.Bind();
		
		
		GL.Disable(EnableCap.Blend);
		GL.BlendFunc(BlendingFactorSrc.SrcAlpha,BlendingFactorDest.OneMinusSrcAlpha);
		
		GL.Enable(EnableCap.Texture2D);
 		GL.Color4(1,1,1,1);
	
		
		
 		// Row values are set before the inner loop, so only x changes per quad.
 		for (float y = 1.0f; y > 0.0f; y -= o1)
 		{
 		    angle.SetVar(2,y);
 		    spacing.SetVar(2,y);
			center_x.SetVar(2,y);
			center_y.SetVar(2,y);
 			for (float x = 0.0f; x < 1.0f; x += o0)
			{
				angle.SetVar(1,x);
				spacing.SetVar(1,x);
				center_x.SetVar(1,x);
				center_y.SetVar(1,x);
	 			GL.PushMatrix();
	 			// Spacing scales each cell's distance from the centre 0.5.
	 			GL.Translate((x-0.5) * s,(y-0.5) * s, 0);
	 			// An angle result of 0 gives 180 degrees; each 1.0 adds a full turn.
	 			GL.Rotate(180.0f + 360.0f * angle.Calculate(),0,0,1);
	 			// Centre results are in cell units: 0.5 gives no offset, since -o0/2 + 0.5*o0 = 0.
	 			GL.Translate(-o0/2.0f+center_x.Calculate()*o0,-o1/2.0f+center_y.Calculate()*o1,0);
	 			GL.Begin(BeginMode.Quads);
					// Each corner samples the cell's own square of the texture.
					GL.TexCoord2(x,y+o1);GL.Vertex2(o0,o1);
					GL.TexCoord2(x+o0,y+o1);GL.Vertex2(0,o1);
					GL.TexCoord2(x+o0,y);GL.Vertex2(0,0);
					GL.TexCoord2(x,y);GL.Vertex2(o0,0);
				GL.End();
				GL.PopMatrix();
			}
	    }
		GL.PopMatrix();
		
		GL.MatrixMode(MatrixMode.Projection);
		GL.PopMatrix();
		return 0;
	}
}
}
