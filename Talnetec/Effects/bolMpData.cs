/*
 * Placeholder mesh for BolMP: the effect's own ball mesh is not part of the sources, so this is a
 * plain octahedron of radius 50 with 1-based face indices, as BolMP reads them.
 */
namespace Talnetec.Effects
{
    public static class bolMpData
    {
        public static float[,] vertices = {
            { 50, 0, 0 }, { -50, 0, 0 }, { 0, 50, 0 }, { 0, -50, 0 }, { 0, 0, 50 }, { 0, 0, -50 } };

        public static float[,] normals = {
            { 1, 0, 0 }, { -1, 0, 0 }, { 0, 1, 0 }, { 0, -1, 0 }, { 0, 0, 1 }, { 0, 0, -1 } };

        public static float[,] texcoords = {
            { 1, 0.5f }, { 0, 0.5f }, { 0.5f, 1 }, { 0.5f, 0 }, { 0.5f, 0.5f }, { 0.5f, 0.5f } };

        public static int[,] facesv = {
            { 1, 3, 5 }, { 3, 2, 5 }, { 2, 4, 5 }, { 4, 1, 5 },
            { 3, 1, 6 }, { 2, 3, 6 }, { 4, 2, 6 }, { 1, 4, 6 } };

        public static int[,] facest = facesv;
    }
}
