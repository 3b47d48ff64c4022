/*
 * Groups a name with two optional textures. Bind makes unit 0 active and binds Diffuse, then makes
 * unit 1 active and binds Lightmap, skipping any texture that is null. The name also serves as the
 * manager key, and the lifecycle hooks do nothing.
 */
using Tao.OpenGl;
using Talnetec.Video.Video;

namespace Talnetec.Core
{
	public sealed class Material : IManageable
	{
		public string Name;
		
		#region IManageable Members

		public string Key {
			get { return Name;  }
			set { Name = value; }
		}

		public void PreFork() {}
		public void Load() {}
		public void PostJoin() {}

		#endregion
		

		public Texture Diffuse;
		public Texture Lightmap;
		

		public Material(string name) : this() { Name = name; }
		public Material() {}

		public void Bind()
		{
			Gl.glActiveTexture( Gl.GL_TEXTURE0 );
			if (Diffuse != null) Diffuse.Bind();
		
			// Unit 1 is still the active unit when Bind returns, so later texture calls affect the
			// lightmap unit.
			Gl.glActiveTexture( Gl.GL_TEXTURE1 );
			if (Lightmap != null) Lightmap.Bind();
		}

		public void UnBind()
		{}

		public void SetShader(Shader shader)
		{ }
	}

	public class MaterialManager : Manager<Material>
	{
	}
}
