/*
 * Reads a DDS texture file and uploads it into an existing OpenGL texture id, as either a 2D
 * texture or a cube map. Load opens the file through Kak and checks the magic number. It then
 * marshals the 124-byte header into DDSURFACEDESC2 and derives the FourCC string and the mipmap,
 * cubemap and volume flags. After that it calls loadData once per surface and level, and each call
 * reads the next block from the shared BinaryReader at its current position. Because nothing
 * seeks, the upload loops must ask for faces and levels in exactly the order they are stored.
 */
using System;
using OpenTK.Graphics.OpenGL;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Drawing;

namespace Talnetec.Core {

public class DDSFile {
	TraceSource console = Logger.get("DDSFile");

	bool haveMipMaps = false;
	bool isCubemap = false;
	bool isVolume = false;

	/// <summary>
	/// Defaults to false, so unless a caller sets HaveNPOT before Load, any level whose width or
	/// height is not a power of two makes loadData throw.
	/// </summary>
	bool haveNPOT = false;
	public bool HaveNPOT
	{
		get { return haveNPOT; }
		set  { haveNPOT = value; }
	}

	BinaryReader binReader;
	string filename;
	/// <summary>
	/// Stays empty when the pixel format lacks DDPF_FOURCC; Load and loadData treat the empty
	/// string as the uncompressed 32-bit path.
	/// </summary>
	string fourcc = "";
	int width;
	public int Height { get { return height; } }
	int height;
	public int Width { get { return width; } }
	public TextureMinFilter MinFilter { get { return minFilter; } }
	/// <summary>
	/// Raised to LinearMipmapLinear in Load only when the header marks a complex surface with
	/// mipmaps; magFilter is not reassigned anywhere in this class.
	/// </summary>
	TextureMinFilter minFilter = TextureMinFilter.Linear;
	public TextureMagFilter MagFilter { get { return magFilter; } }
	TextureMagFilter magFilter = TextureMagFilter.Linear;

	/// <summary>
	/// Filled once per Load from the header bytes; loadData reads its flags, dimensions and pixel
	/// format for every level.
	/// </summary>
	DDSURFACEDESC2 ddsurf;

	TextureTarget textureTarget;
	public TextureTarget TextureTarget {
		get {
			return textureTarget;
		}
	}

	/// <summary>
	/// Load only trusts the MIPMAP bit when COMPLEX is also set.
	/// </summary>
	[Flags()] enum DDSCAPS2Caps1 : int
	{
		DDSCAPS_COMPLEX   = 0x00000008,
		DDSCAPS_TEXTURE  = 0x00001000,
		DDSCAPS_MIPMAP   = 0x00400000,
	} 

	/// <summary>
	/// For Load to accept a cube map, all six face bits must be present, and CUBEMAP together with
	/// VOLUME is rejected.
	/// </summary>
	[Flags()] enum DDSCAPS2Caps2 : int
	{
		DDSCAPS2_CUBEMAP    = 0x00000200,
		DDSCAPS2_CUBEMAP_POSITIVEX = 0x00000400,
		DDSCAPS2_CUBEMAP_NEGATIVEX = 0x00000800,
		DDSCAPS2_CUBEMAP_POSITIVEY = 0x00001000,
		DDSCAPS2_CUBEMAP_NEGATIVEY = 0x00002000,
		DDSCAPS2_CUBEMAP_POSITIVEZ = 0x00004000,
		DDSCAPS2_CUBEMAP_NEGATIVEZ = 0x00008000,
		DDSCAPS2_VOLUME   = 0x00200000,

	}

	[Flags()] enum DDSURFACEDESC2Flags : int
	{
		DDSD_CAPS   = 0x00000001, //1 = The dwCaps member is valid.
		DDSD_HEIGHT  = 0x00000002, /* Height of surface to be created (must be specified).*/
		DDSD_WIDTH   = 0x00000004, /* Width of input surface (must be specified).*/
		DDSD_PITCH   = 0x00000008,//	Pitch is valid.
		DDSD_PIXELFORMAT = 0x00001000, //1 = The dwFormat member is valid.
		DDSD_MIPMAPCOUNT = 0x00020000, /* Mip map count valid.*/
		DDSD_LINEARSIZE  = 0x00080000, //1 = The dwLinearSize member is valid.
		DDSD_DEPTH   = 0x00800000 //Z-dimension size is valid.
	}

	/// <summary>
	/// With Pack=1 and eight uints this marshals to exactly 32 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)] struct DDPIXELFORMAT {
		public uint dwSize; // size of structure is 32.
		public DDPIXELFORMATFlags dwFlags;
		public uint dwFourCC;
		public uint dwRGBBitCount; 
		public uint dwRBitMask; 
		public uint dwGBitMask; 
		public uint dwBBitMask; 
		public uint dwRGBAlphaBitMask; 
	}

	[Flags()] enum DDPIXELFORMATFlags : int //A set of flags that define the content of the pixel format structure.
	{
		DDPF_ALPHAPIXELS = 0x00000001, //1 = The surface has alpha channel information in the pixel format.
		DDPF_FOURCC   = 0x00000004,//	1 = FourCC code is valid.
		DDPF_RGB   = 0x00000040 //1 = Uncompressed RGB data
	}

	/// <summary>
	/// Sixteen bytes: two flag words plus two reserved uints. With the 28 bytes of leading uints,
	/// 44 reserved bytes, the 32-byte pixel format and one trailing uint, the header struct totals
	/// 124 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)] struct DDCAPS2 {
		public DDSCAPS2Caps1 dwCaps1; 
		public DDSCAPS2Caps2 dwCaps2;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=2, ArraySubType=UnmanagedType.U4)] public uint[] Reserved;
	}
	/// <summary>
	/// Field order and sizes mirror the on-disk header that follows the four-byte magic. Load reads
	/// Marshal.SizeOf of this type, so adding or reordering fields changes how many bytes are
	/// consumed and shifts every later read.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)] struct DDSURFACEDESC2 {
		public uint dwSize; //This needs to be 124 for a valid DDS file.
		public DDSURFACEDESC2Flags dwFlags;
		public uint dwHeight;
		public uint dwWidth;
		public uint dwPitchOrLinearSize; // number of bytes per scan line in an uncompressed texture; the total number of bytes in the top level texture for a compressed texture.
		public uint dwDepth; //The z-height for a depth texture (DDSD_DEPTH flag must be set in dwFlags)
		public uint dwMipMapCount;//Number of mipmap levels (including the base level, DDSD_MIPMAPCOUNT must be set in dwFlags)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=11, ArraySubType=UnmanagedType.U4)] public uint[] dwReserved1; 
		public DDPIXELFORMAT ddpfPixelFormat;
		public DDCAPS2 ddsCaps;
		public uint dwReserved2; 
	}

	uint loadUInt32() {
		return binReader.ReadUInt32();
	}

	int loadInt32() {
		return binReader.ReadInt32();
	}

	byte[] flipYo(byte[] datain, int bytesPerLine) {
		byte[] m = new byte[datain.Length];

		int src = datain.Length - bytesPerLine;
		int dest = 0;
		while(src > 0) // meh, don't count the bytesPerLine
		{
			for (int i = 0; i < bytesPerLine; i++)
				m[dest + i] = datain[src + i];
			dest += bytesPerLine;
			src -= bytesPerLine;
		}
		return m;
	}

	/// <summary>
	/// Reads one mip level of one surface from the current reader position and reports its size,
	/// bits per pixel and GL internal format. It depends on Load having already filled ddsurf and
	/// fourcc.
	/// </summary>
	byte[] loadData(out int width, out int height, out int bpp, int mipmaplevel, out PixelInternalFormat format) {
		// The header must flag the pitch field as a linear size, even though the byte count below
		// is computed from the dimensions rather than from linearSize.
		if ((ddsurf.dwFlags & DDSURFACEDESC2Flags.DDSD_LINEARSIZE) == 0)
			throw new Error(string.Format("Must have DDSD_LINEARSIZE in `{0}`", filename));

		uint linearSize = ddsurf.dwPitchOrLinearSize;
		// Each level halves the base size and is clamped to 1. For example, 256x64 at level 7
		// gives 256>>7=2 and 64>>7=0, so the level is 2x1.
		width = Math.Max(1, (int)ddsurf.dwWidth >> mipmaplevel);
		height = Math.Max(1, (int)ddsurf.dwHeight >> mipmaplevel);
		if (!haveNPOT && !Util.isPow2(new Size(width, height)))
			throw new Error("Error loading non power of two DDS: " + filename + ", `GL_ARB_texture_non_power_of_two` not supported");

		byte[] retval;
		int minimumsize = 0;
		int size;

		switch (fourcc) {
		case "":
			// Only 32-bit ARGB with masks A=0xFF000000, R=0xFF0000, G=0xFF00 and B=0xFF is
			// accepted. In little-endian memory those bytes are B,G,R,A, which matches the Bgra
			// upload in Load.
			if (!((ddsurf.ddpfPixelFormat.dwFlags & DDPIXELFORMATFlags.DDPF_ALPHAPIXELS) != 0
				&& (ddsurf.ddpfPixelFormat.dwFlags & DDPIXELFORMATFlags.DDPF_RGB) != 0
				&& ddsurf.ddpfPixelFormat.dwRBitMask == 0xff0000
				&& ddsurf.ddpfPixelFormat.dwGBitMask == 0xff00
				&& ddsurf.ddpfPixelFormat.dwBBitMask == 0xff
				&& ddsurf.ddpfPixelFormat.dwRGBAlphaBitMask == 0xFF000000
			)) {
				throw new Error(string.Format("Unsupported bitmasks / bitdepth in `{0}`", filename));
			}
			bpp = (int)ddsurf.ddpfPixelFormat.dwRGBBitCount;
			format = PixelInternalFormat.CompressedRgba;
			break;
		// Block-compressed formats store 4x4 pixel blocks: 8 bytes per block for DXT1, 16 for DXT3
		// and DXT5. Since minimumsize is then nonzero, bpp only feeds the log line.
		case "DXT1":
			bpp = 4;
			minimumsize = 8;
			format = PixelInternalFormat.CompressedSrgbAlphaS3tcDxt1Ext;
			break;
		case "DXT3":
			bpp = 8;
			minimumsize = 16;
			format = PixelInternalFormat.CompressedSrgbAlphaS3tcDxt3Ext;
			break;
		case "DXT5":
			bpp = 8;
			minimumsize = 16;
			format = PixelInternalFormat.CompressedSrgbAlphaS3tcDxt5Ext;
			break;
		default:
			throw new Error(string.Format("Unsupported FOURCC `{0}` in `{1}`", fourcc, filename));
		}

		// Compressed sizes round each dimension up to whole blocks, so a 256x256 DXT1 level is
		// 64*64*8 = 32768 bytes and a 1x1 level still takes one 8-byte block. Uncompressed sizes
		// are width*height*bpp/8, so 4x4 at 32 bpp gives 64 bytes.
		size = minimumsize > 0 ? ((width + 3) / 4) * ((height + 3) / 4) * minimumsize : width*height*bpp/8;
		size = Math.Max(minimumsize, size);
		// BinaryReader.ReadBytes returns fewer bytes at end of stream instead of throwing, so the
		// array length can be below size.
		retval = binReader.ReadBytes(size);
		console.TraceInformation("Loaded MipMap {0}: {2}x{3}x{4} {1} bytes.", mipmaplevel, retval.Length, width, height, bpp);
		return retval;
	}

	/// <summary>
	/// Parses the header and uploads every surface into texId. The finally block closes the reader
	/// whether Load succeeds or throws.
	/// </summary>
	public void Load(string filename, uint texId) {
		if (!Kak.Exists(filename))
			throw new Error("File [" + filename + "] does not exist!");
		this.filename = filename;
		console.TraceInformation("Loading " + filename);

		binReader = new BinaryReader(new BufferedStream(Kak.Open(filename)));
		try {

		uint file_type = loadUInt32();
		if (file_type != 0x20534444) // 'DDS '
			throw new Error(string.Format("`{0}` is not a DDS file.", filename));

		// Reads sizeof(DDSURFACEDESC2) = 124 bytes and pins them so PtrToStructure can copy them
		// into ddsurf; the handle is freed right after the copy.
		byte[] headerData = binReader.ReadBytes(Marshal.SizeOf(typeof(DDSURFACEDESC2)));
		GCHandle gc = GCHandle.Alloc(headerData, GCHandleType.Pinned);
		ddsurf = (DDSURFACEDESC2)Marshal.PtrToStructure(gc.AddrOfPinnedObject(), typeof(DDSURFACEDESC2));
		gc.Free();

		width = (int)ddsurf.dwWidth;
		height = (int)ddsurf.dwHeight;

		int mipWidth, mipHeight, bpp;
		PixelInternalFormat format;

		// The FourCC word is unpacked low byte first, so the first character stored in the file
		// becomes the first character of the string.
		if ((ddsurf.ddpfPixelFormat.dwFlags & DDPIXELFORMATFlags.DDPF_FOURCC) != 0)
			fourcc = string.Format("{0}{1}{2}{3}",
				(char)((ddsurf.ddpfPixelFormat.dwFourCC >> (8 * 0)) & 0xFF),
				(char)((ddsurf.ddpfPixelFormat.dwFourCC >> (8 * 1)) & 0xFF),
				(char)((ddsurf.ddpfPixelFormat.dwFourCC >> (8 * 2)) & 0xFF),
				(char)((ddsurf.ddpfPixelFormat.dwFourCC >> (8 * 3)) & 0xFF));

		// Without DDSCAPS_COMPLEX all three flags stay false, so a single plain 2D level is
		// loaded.
		if ((ddsurf.ddsCaps.dwCaps1 & DDSCAPS2Caps1.DDSCAPS_COMPLEX) != 0) {
			haveMipMaps = (ddsurf.ddsCaps.dwCaps1 & DDSCAPS2Caps1.DDSCAPS_MIPMAP) != 0 ? true : false;
			isCubemap = (ddsurf.ddsCaps.dwCaps2 & DDSCAPS2Caps2.DDSCAPS2_CUBEMAP) != 0 ? true : false;
			isVolume = (ddsurf.ddsCaps.dwCaps2 & DDSCAPS2Caps2.DDSCAPS2_VOLUME) != 0 ? true : false;
			if (haveMipMaps)
				minFilter = TextureMinFilter.LinearMipmapLinear;
		}

		if (isVolume && isCubemap) {
			throw new Error("Both DDSCAPS2_CUBEMAP and DDSCAPS2_VOLUME in `" + filename + "`: Could not compute.");
		}

		if (!isVolume && !isCubemap) {
			textureTarget = TextureTarget.Texture2D;
			GL.BindTexture(textureTarget, texId);
			GL.TexParameter(textureTarget, TextureParameterName.TextureMinFilter, (int)minFilter);
			GL.TexParameter(textureTarget, TextureParameterName.TextureMagFilter, (int)magFilter);
			int miplevel = 0;
			// The do-while uploads level 0 even when dwMipMapCount is 0 or mipmaps are not
			// flagged. With dwMipMapCount 9 it reads levels 0 through 8.
			do {
				byte[] bytes = loadData(out mipWidth, out mipHeight, out bpp, miplevel, out format);

				// An empty fourcc takes the raw BGRA byte path; compressed data goes through
				// CompressedTexImage2D with the byte count actually read.
				if (fourcc == "")
					GL.TexImage2D<byte>(textureTarget, miplevel, format, mipWidth, mipHeight, 0, PixelFormat.Bgra, PixelType.UnsignedByte, bytes);
				else
					GL.CompressedTexImage2D<byte>(textureTarget, miplevel, format, mipWidth, mipHeight, 0, bytes.Length, bytes);

				miplevel++;
			} while (haveMipMaps && miplevel < ddsurf.dwMipMapCount);
		}

		// Reached only after the 2D branch was skipped, so a volume file fails before any pixel
		// data is read.
		if (isVolume) {
			throw new Error("In `" + filename + "`: Volume textures not supported.");
		}

		if (isCubemap) {
			var check = DDSCAPS2Caps2.DDSCAPS2_CUBEMAP_POSITIVEX | DDSCAPS2Caps2.DDSCAPS2_CUBEMAP_NEGATIVEX
			| DDSCAPS2Caps2.DDSCAPS2_CUBEMAP_POSITIVEY | DDSCAPS2Caps2.DDSCAPS2_CUBEMAP_NEGATIVEY
			| DDSCAPS2Caps2.DDSCAPS2_CUBEMAP_POSITIVEZ | DDSCAPS2Caps2.DDSCAPS2_CUBEMAP_NEGATIVEZ;
			if ((ddsurf.ddsCaps.dwCaps2 & check) != check) {
				throw new Error("In `" + filename + "`: Cupemap sides missing.");
			}

			textureTarget = TextureTarget.TextureCubeMap;
			GL.BindTexture(textureTarget, texId);
			GL.TexParameter(textureTarget, TextureParameterName.TextureMinFilter, (int)minFilter);
			GL.TexParameter(textureTarget, TextureParameterName.TextureMagFilter, (int)magFilter);

			// Faces are read as +X, -X, +Y, -Y, +Z, -Z, each with its whole mip chain before the
			// next face, matching the order the reader consumes. Reordering the switch would put
			// data on the wrong faces.
			for (int face = 0; face < 6; face++) {
				TextureTarget tmpTarget;
				int miplevel = 0;

				switch (face) {
				case 0: tmpTarget = TextureTarget.TextureCubeMapPositiveX; break;
				case 1: tmpTarget = TextureTarget.TextureCubeMapNegativeX; break;
				case 2: tmpTarget = TextureTarget.TextureCubeMapPositiveY; break;
				case 3: tmpTarget = TextureTarget.TextureCubeMapNegativeY; break;
				case 4: tmpTarget = TextureTarget.TextureCubeMapPositiveZ; break;
				case 5: tmpTarget = TextureTarget.TextureCubeMapNegativeZ; break;
				default: throw new Error("Can not compute.");
				}
				do {
					byte[] bytes = loadData(out mipWidth, out mipHeight, out bpp, miplevel, out format);

					if (fourcc == "")
						GL.TexImage2D<byte>(tmpTarget, miplevel, format, mipWidth, mipHeight, 0, PixelFormat.Bgra, PixelType.UnsignedByte, bytes);
					else
						GL.CompressedTexImage2D<byte>(tmpTarget, miplevel, format, mipWidth, mipHeight, 0, bytes.Length, bytes);
					miplevel++;
				} while (haveMipMaps && miplevel < ddsurf.dwMipMapCount);
			}
		}

		// Leftover bytes mean the computed level sizes did not cover the whole file, so Load fails
		// rather than ignoring them.
		long bytesleft = binReader.BaseStream.Length - binReader.BaseStream.Position;
		console.TraceInformation("{0} bytes left in file {1}.", bytesleft, filename);
		if (bytesleft > 0)
			throw new Error("unprocessed bytes left in dds file.");
		} finally {
			binReader.Close();
		}
	}

	/// <summary>
	/// Writes every header field to the trace source, expanding each flag enum into one indented
	/// name per line through formatFlags.
	/// </summary>
	void dumpHeader(DDSURFACEDESC2 ddsurf) {
			console.TraceInformation(" -- ddsurf --");
			console.TraceInformation("dwSize: {0} (should be 124)" + Environment.NewLine, ddsurf.dwSize);
			console.TraceInformation("dwFlags: 0x{0:X} {1}" + Environment.NewLine, ddsurf.dwFlags, formatFlags(ddsurf.dwFlags.ToString("F")));
			console.TraceInformation("dwHeight: {0}" + Environment.NewLine, ddsurf.dwHeight);
			console.TraceInformation("dwWidth: {0}" + Environment.NewLine, ddsurf.dwWidth);
			console.TraceInformation("dwPitchOrLinearSize: 0x{0:X}" + Environment.NewLine, ddsurf.dwPitchOrLinearSize);
			console.TraceInformation("dwDepth: {0}" + Environment.NewLine, ddsurf.dwDepth);
			console.TraceInformation("dwMipMapCount: {0}" + Environment.NewLine, ddsurf.dwMipMapCount);
			// Only the first two of the eleven reserved words are printed.
			console.TraceInformation("dwReserved1: 0x{0:X} 0x{1:X} (9 more)" + Environment.NewLine, ddsurf.dwReserved1[0], ddsurf.dwReserved1[1]); //9
			console.TraceInformation("dwReserved2: 0x{0:X}" + Environment.NewLine, ddsurf.dwReserved2);
			console.TraceInformation(" -- ddsurf.ddpfPixelFormat --");
			console.TraceInformation("dwSize: {0} (should be 32)" + Environment.NewLine, ddsurf.ddpfPixelFormat.dwSize); //32
			console.TraceInformation("dwFlags: 0x{0:X} {1}" + Environment.NewLine, ddsurf.ddpfPixelFormat.dwFlags, formatFlags(ddsurf.ddpfPixelFormat.dwFlags.ToString("F")));
			// When the FourCC flag is clear the raw number is shown; otherwise its four bytes are
			// shown as characters, low byte first as in Load.
			if ((ddsurf.ddpfPixelFormat.dwFlags & DDPIXELFORMATFlags.DDPF_FOURCC) == 0)
				console.TraceInformation("dwFourCC: 0x{0:X}" + Environment.NewLine, ddsurf.ddpfPixelFormat.dwFourCC);
			else
				console.TraceInformation("dwFourCC: {0}{1}{2}{3}" + Environment.NewLine, (char)((ddsurf.ddpfPixelFormat.dwFourCC >> (8 * 0)) & 0xFF), (char)((ddsurf.ddpfPixelFormat.dwFourCC >> (8 * 1)) & 0xFF), (char)((ddsurf.ddpfPixelFormat.dwFourCC >> (8 * 2)) & 0xFF), (char)((ddsurf.ddpfPixelFormat.dwFourCC >> (8 * 3)) & 0xFF));
			console.TraceInformation("dwRGBBitCount: {0}" + Environment.NewLine, ddsurf.ddpfPixelFormat.dwRGBBitCount);
			// The channel masks are only printed when a bit count is present.
			if (ddsurf.ddpfPixelFormat.dwRGBBitCount != 0) {
				console.TraceInformation("dwRBitMask: 0x{0:X16}" + Environment.NewLine, ddsurf.ddpfPixelFormat.dwRBitMask);
				console.TraceInformation("dwGBitMask: 0x{0:X16}" + Environment.NewLine, ddsurf.ddpfPixelFormat.dwGBitMask);
				console.TraceInformation("dwBBitMask: 0x{0:X16}" + Environment.NewLine, ddsurf.ddpfPixelFormat.dwBBitMask);
				console.TraceInformation("dwRGBAlphaBitMask: 0x{0:X16}" + Environment.NewLine, ddsurf.ddpfPixelFormat.dwRGBAlphaBitMask);
			}
			console.TraceInformation(" -- ddsurf.ddsCaps --");
			console.TraceInformation("dwCaps1: 0x{0:X} {1}" + Environment.NewLine, ddsurf.ddsCaps.dwCaps1, formatFlags(ddsurf.ddsCaps.dwCaps1.ToString("F")));
			console.TraceInformation("dwCaps2: 0x{0:X} {1}" + Environment.NewLine, ddsurf.ddsCaps.dwCaps2, formatFlags(ddsurf.ddsCaps.dwCaps2.ToString("F")));
			console.TraceInformation("Reserved : 0x{0:X} 0x{1:X}" + Environment.NewLine, ddsurf.ddsCaps.Reserved[0], ddsurf.ddsCaps.Reserved[1]);
	}

	/// <summary>
	/// Turns an enum's comma-separated "F" string such as "DDSD_CAPS, DDSD_HEIGHT" into a leading
	/// newline followed by one two-space-indented name per line, dropping empty pieces.
	/// </summary>
	string formatFlags(string input) {
		string[] bleh = input.Split(',');
		var m = new System.Text.StringBuilder(Environment.NewLine);
		foreach (var x in bleh) {
			string tmp = x.Trim();
			if (tmp.Length != 0)
				m.Append("  " + tmp + Environment.NewLine);
		}
		return m.ToString();
	}
}}
