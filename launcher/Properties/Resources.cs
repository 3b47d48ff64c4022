/*
 * Placeholder for the launcher's image resources: the original go, nogo and background images are
 * not part of the sources, so each is a blank image of the size the form lays out.
 */
using System.Drawing;

namespace launcher.Properties
{
    internal static class Resources
    {
        internal static Bitmap go { get { return blank(58, 21, Color.DimGray); } }

        internal static Bitmap nogo { get { return blank(58, 21, Color.DimGray); } }

        internal static Bitmap launcher { get { return blank(551, 131, Color.Black); } }

        private static Bitmap blank(int width, int height, Color color)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(color);
            }
            return bitmap;
        }
    }
}
