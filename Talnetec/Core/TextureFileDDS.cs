/*
 * Loads a DDS image into a GL texture in the constructor, creating the texture id first because
 * DDSFile.Load writes into it. The target, filters and size are then copied from the parsed file.
 */
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core {
    public class TextureFileDDS : Texture {
        public string Filename;

        DDSFile ddsFile;

        public TextureFileDDS(string filename) {
            Filename = filename;

            ddsFile = new DDSFile();
            // Tells the loader whether the hardware accepts textures with sizes that are not
            // powers of two.
            ddsFile.HaveNPOT = Util.SupportsExtension("GL_ARB_texture_non_power_of_two");

            generateId();

            ddsFile.Load(filename, Id);

            this.textureTarget = ddsFile.TextureTarget;
            this.minFilter = ddsFile.MinFilter;
            this.magFilter = ddsFile.MagFilter;
            height = ddsFile.Height;
            width = ddsFile.Width;
        }

        /// <summary>
        /// Left empty because all loading happens in the constructor.
        /// </summary>
        public override void Load() {

        }
    }
}
