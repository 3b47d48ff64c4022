/*
 * Resolves data file names either to files under DemoDir on disk or to entries of a single archive
 * file, and builds that archive from the files opened during a run. OpenFromFile records each disk
 * file it opens in loadedDataFiles. DumpLoadedFiles then writes a header of name, offset and size
 * entries followed by the raw contents of those files. OpenKakFile reads that header back into
 * fileOffsets and fileSizes and records where the data starts, which OpenFromKak needs before it
 * can serve any entry. Open prefers a disk file over an archive entry unless LoadOnlyFromKak is
 * set.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Talnetec.Core.Engine3d;

namespace Talnetec.Core
{
    /// <summary>
    /// Zet er `kak://` voor om uit de kak te laden. Dit is dan meteen ook de directory prefix
    /// </summary>
    public static class Kak
    {
        static TraceSource console = Logger.get("kak");
        /// <summary>
        /// Maps each name passed to OpenFromFile to its path on disk; OpenKakFile clears it.
        /// </summary>
        static Dictionary<string, string> loadedDataFiles = new Dictionary<string, string>();
        public static Dictionary<string, string> LoadedFiles { get { return loadedDataFiles; } }

        static string kakFile;
        /// <summary>
        /// Position in the archive where the data section starts; entry offsets are relative to it.
        /// </summary>
        static long baseOffset;
        static Dictionary<string, long> fileOffsets = new Dictionary<string, long>();
        static Dictionary<string, long> fileSizes = new Dictionary<string, long>();

        public static bool LoadOnlyFromKak = false;
        public static string DemoDir = "data/";

        
        public static bool Exists(string filename)
        {
            // Also tries the name with doubled backslashes collapsed, so names written with
            // escaped separators still match a disk file.
            bool exists = Directory.Exists(DemoDir + filename) || File.Exists(DemoDir + filename) || File.Exists(DemoDir + filename.Replace("\\\\","\\"));
            if (Path.IsPathRooted(filename) && File.Exists(filename))
            {
                exists = true;
            }
            bool existsInKak = fileOffsets.ContainsKey(filename);
            // Disk hits are discarded when LoadOnlyFromKak is set, but an archive entry counts in
            // either mode.
            exists = exists && !LoadOnlyFromKak;

            return existsInKak ? true : exists;
        }
        public static bool ExistsInKak(string filename)
        {
            return fileOffsets.ContainsKey(filename);
        }
        /// <summary>
        /// Returns names relative to DemoDir: matching disk files first (skipped when
        /// LoadOnlyFromKak is set), then archive entries. A name found in both places appears
        /// twice.
        /// </summary>
        public static string[] GetFiles(string path, string searchPattern)
        {
            List<string> files = new List<string>();
            string filename;
            if(!LoadOnlyFromKak) 
            if(Directory.Exists(DemoDir+path)) {
                foreach(string fileOnDisk in Directory.GetFiles(DemoDir+path, searchPattern)) {
                    filename = fileOnDisk;
                    files.Add(filename.Substring(DemoDir.Length));
                }
            }
            // Builds an anchored regex over archive keys, translating only '.' and '*'.
            // GetFiles(@"tex\", "*.png") becomes ^tex\\.*\.png$, which matches the key tex\a.png.
            path = path.Replace(@"\",@"\\");
            searchPattern = searchPattern.Replace(".", "\\.").Replace("*", ".*");
            string regex = string.Format("^{0}{1}$", path, searchPattern);
            Regex re = new Regex(regex);
            foreach (string f in fileOffsets.Keys)
            {
                filename = f;
                if (re.IsMatch(filename))
                {
                    files.Add(filename);
                }
            }
            return files.ToArray();
        }

        /// <summary>
        /// Tries disk first, then the archive; the two exceptions differ only in their message.
        /// </summary>
        public static Stream Open(string filename)
        {
            if ((File.Exists(DemoDir + filename) || File.Exists(DemoDir + filename.Replace("\\\\", "\\"))) && !LoadOnlyFromKak)
            {
                return OpenFromFile(filename);
            }
            else if (ExistsInKak(filename))
            {
                return OpenFromKak(filename);
            }
            else
            {
                if (LoadOnlyFromKak)
                {
                    throw new FileNotFoundException("`" + filename + "` not found in Kak, and LoadOnlyFromKak is set.");
                }
                throw new FileNotFoundException("`"+filename + "` not found Kak and `" + DemoDir + filename + "` not found on disk.");
            }
        }

        public static Stream OpenFromFile(string filename)
        {
            if (LoadOnlyFromKak)
            {
                throw new Error("Tried to load `" + filename + "` from disk, while LoadOnlyFromKak is set.");
            }
            // FileShare.ReadWrite lets other handles read and write the file while this stream is
            // open. Recording the name below is what puts the file into the next DumpLoadedFiles.
            var s = new FileStream(DemoDir + filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            console.TraceInformation("Opening File `{0}`",s.Name);
            loadedDataFiles[filename] = DemoDir + filename;
            return s;
        }
        /// <summary>
        /// OpenKakFile must have run first: this reopens the archive by name and seeks to
        /// baseOffset plus the entry offset. The whole entry is copied into a read-only
        /// MemoryStream so the archive can be closed before returning. A short read raises Error.
        /// </summary>
        public static Stream OpenFromKak(string filename)
        {
            using (FileStream kakStream = new FileStream(kakFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                console.TraceInformation("Opening File from Kak `{0}`",filename);
                kakStream.Position = baseOffset + fileOffsets[filename];
                byte[] buffer = new byte[fileSizes[filename]];
                int bytesRead = kakStream.Read(buffer, 0, buffer.Length);
                if (bytesRead != buffer.Length)
                {
                    throw new Error("Kak error loading " + filename);
                }
                Stream ms = new MemoryStream(buffer, false);
                return ms;
            }
        }

        public static byte[] LoadBytes(string filename)
        {
            using (Stream t = Open(filename))
            {
                byte[] buf = new byte[t.Length];
                t.Read(buf, 0, buf.Length);
                return buf;
            }
            
        }

        static long getFileSize(string file)
        {
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return stream.Length;
            }

        }
        /// <summary>
        /// Writes the archive from every file opened from disk, in sorted name order. Textures
        /// bound fewer than 10 times and scenes never rendered are logged as unused but still
        /// written. A texture may be registered under the file name without its extension, so that
        /// key is tried as well.
        /// </summary>
        public static void DumpLoadedFiles(string outFilename)
        {
            List<string> fileNames = new List<string>();
            fileNames.AddRange(loadedDataFiles.Keys);
            fileNames.Sort();

            HashSet<string> unusedFiles = new HashSet<string>();

            foreach (string f in fileNames)
            {
                string key = f;
                if (Manager<Texture>.ContainsKey(key) || Manager<Texture>.ContainsKey(Path.GetFileNameWithoutExtension(key)))
                {
                    if (Manager<Texture>.ContainsKey(Path.GetFileNameWithoutExtension(key)))
                    {
                        key = Path.GetFileNameWithoutExtension(key);
                    }
                    Texture t = Manager<Texture>.Get(key);

                    if ((t).BindCount < 10)
                    {
                        console.TraceInformation(string.Format("{0} low bind count {1}", t, t.BindCount));

                        unusedFiles.Add(f);
                    }
                }
                if (Manager<Scene3d>.ContainsKey(key))
                {
                    Scene3d v = Manager<Scene3d>.Get(key);
                    if (v.RenderCount == 0)
                    {
                        unusedFiles.Add(f);
                    }
                }
            }

            Stream kakStream = File.Open(DemoDir + outFilename, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(kakStream);
            // Offsets count from the end of the header, matching the baseOffset that OpenKakFile
            // computes. The first file gets 0 and each later one the running total of the sizes
            // before it.
            long offset = 0;

            console.TraceInformation("Opened `{0}` for writing", outFilename);
            foreach (string f in fileNames)
            {
                string key = f;

                if (unusedFiles.Contains(key))
                {
                    console.TraceEvent(TraceEventType.Error, 1, string.Format("NOT USED ?????? `{0}`", key));
                }

                bw.Write(key);
                bw.Write(offset);
                long filesize = getFileSize(loadedDataFiles[key]);
                bw.Write(filesize);
                offset += filesize;
                console.TraceInformation("Added `{0}`", key);
            }

            //terminate
            bw.Write("-- ARN0LD --");
            // The terminator is written as a full entry with two longs, because OpenKakFile reads
            // a name and two longs for every entry, terminator included, before it checks the
            // name.
            bw.Write((long)666);
            bw.Write((long)777);
            bw.Close();


            // Contents are appended in the same sorted order as the header, so each file lands at
            // the offset recorded for it.
            kakStream = File.Open(DemoDir + outFilename, FileMode.Append);
            foreach (string f in fileNames)
            {
                string key = f;

                byte[] buf = File.ReadAllBytes(loadedDataFiles[key]);
                kakStream.Write(buf, 0, buf.Length);
            }
            kakStream.Close();
        }


        /// <summary>
        /// Resets all tables, then reads entries until the terminator name and removes the
        /// terminator afterwards. The stream position after the terminator becomes the start of the
        /// data section. Opening another archive replaces the current one.
        /// </summary>
        public static void OpenKakFile(string kakFilename)
        {
            using (BinaryReader br = new BinaryReader(File.Open(kakFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                loadedDataFiles.Clear();
                fileOffsets.Clear();
                fileSizes.Clear();
                console.TraceInformation("Opened `{0}` for reading", kakFilename);
                string f;
                do
                {
                    f = br.ReadString();
                    fileOffsets[f] = br.ReadInt64();
                    fileSizes[f] = br.ReadInt64();

                    console.TraceInformation("Added `{0}` at {1}", f, fileOffsets[f]);
                } while (f != "-- ARN0LD --");
                fileOffsets.Remove("-- ARN0LD --");
                fileSizes.Remove("-- ARN0LD --");
                kakFile = kakFilename;
                baseOffset = br.BaseStream.Position;

                console.TraceInformation("Base offset at {0}", baseOffset);
            }
        }
        public static void CloseKakFile()
        {
            fileOffsets.Clear();
            fileSizes.Clear();
            kakFile = null;
            baseOffset = 0;
        }

        /// <summary>
        /// Writes each archive entry to a file under p, creating any subdirectories named in the
        /// entry keys; an archive must already be open.
        /// </summary>
        public static void Extract(string p)
        {
            foreach (var f in fileOffsets.Keys)
            {
                string outfile = Path.Combine(p, f);
                console.TraceInformation("Dumping shit to {0} -> {1}", f, outfile);
                Directory.CreateDirectory(Path.GetDirectoryName(outfile));
                using (BinaryWriter bw = new BinaryWriter(File.Create(outfile)))
                    using(Stream s = OpenFromKak(f))
                    {
                        byte[] buf = new byte[s.Length];
                        s.Read(buf, 0, buf.Length);
                        bw.Write(buf);
                    }
            }
        }
    }
}
