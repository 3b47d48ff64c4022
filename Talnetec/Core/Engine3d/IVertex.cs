/*
 * Describes a vertex layout: its stride, which attributes are present and how many texture sets it
 * has, with the attributes read and written as OpenTK vectors.
 */
using OpenTK;

namespace Talnetec.Core.Engine3d
{
	public interface IVertex
	{
		int Stride { get; }
		bool HasNormal { get; }
		bool HasPosition { get; }
		int NumTexCoords { get; }

		Vector3 Position { get; set; }
		Vector3 Normal { get; set; }
		Vector2 TexCoord0 { get; set; }
		Vector2 TexCoord1 { get; set; }
		Vector2 TexCoord2 { get; set; }
		Vector2 TexCoord3 { get; set; }
	}
}
