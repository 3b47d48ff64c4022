/*
 * Skeleton effect with a single texture parameter: Initialize does nothing, and Draw only applies
 * the blend mode and returns null.
 */
using System.ComponentModel;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using Talnetec.Core;

namespace Talnetec.Effects
{
	public class EffectTemplate : Effect
	{
		Texture m_texture;

		[Parameter]
		[Description("The Description")]
		[Category("Basic")]
		public Texture texture
		{
			get { return m_texture; }
			set { m_texture = value; }
		}

		public override void Initialize()
		{
			;
		}

		public override object Draw()
		{
			setBlend();

			return null;
		}
	}
}
