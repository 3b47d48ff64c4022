/*
 * Mesh material and light kinds as three enums, each starting at 1, so following members take 2, 3
 * and 4.
 */
namespace Talnetec.Core.Mesh
{
    public enum MaterialType
    {
        Standard = 1,
        Lightmap,
        Cell,
        Blend,
        TexName
    }

    public enum LightAttenuationType
    {
        None = 1,
        Inverse,
        InverseSquare,
    }

    public enum LightType
    {
        Omni = 1,
        Targetspot,
        Directional
    }
}
