/*
 * An effect that draws nothing: Draw pushes and immediately pops the current GL matrix, then
 * returns null.
 */
using Talnetec.Core;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Effects
{
	public class EffectTemplate1 : Effect
	{
		public EffectTemplate1()
		{
		}
		public void Initialize()
		{
		}
		public void Deinitialize()
		{
		}
		
		public override object Draw()
		{
			GL.PushMatrix();
			GL.PopMatrix();
			return null;
		}
	}
}
