/*
 * Reads a binary scene file into a Scene3d: header, materials, geometry, camera targets and
 * cameras, then lights, in fixed order, all added under the scene root. Every read goes through
 * one BinaryReader held in a field, so each section method must consume exactly its bytes or all
 * later fields are misread. Parents, materials and camera targets are found by name with
 * findNodeByName among nodes already loaded, which is why materials precede geometry and targets
 * precede cameras. Load also sets up a directory watcher, and CheckReload re-reads a flagged scene
 * into the same object.
 */
using System;
using System.IO;
using Talnetec.Core.Engine3d;
using Talnetec.Core.SceneGraph;
using OpenTK;
using System.Diagnostics;

namespace Talnetec.Core.Importers
{
    public class UtdLoader
    {
        /// <summary>
        /// Each record starts with one of these signatures, read as a little-endian Int32 and
        /// compared before its fields are parsed.
        /// </summary>
        const int gOBJECT3D = 0x334A424F; // "OBJ3"
        const int gMATERIAL = 0x4554414D; // "MATE"
        const int gLIGHT = 0x5447494C; // "LIGT"
        const int gCAMERA = 0x454D4143; // "CAME"
        const int gTARGET = 0x47524154; // "TARG"


        static TraceSource log = Logger.get("ütd");

        /// <summary>
        /// Shared by every load helper; it is only valid inside loadInto's using block.
        /// </summary>
        BinaryReader binReader;
        int version;
        /// <summary>
        /// Prefix added to texture names by the Blend, Cell, Lightmap and Standard materials but
        /// not by TexName; empty by default, so names are used as stored.
        /// </summary>
        public String DataDir = "";
        /// <summary>
        /// Set by Load and loadInto; the section readers use it for the file name, the root node
        /// and ContainsLights.
        /// </summary>
        Scene3d scene = null;
        FileSystemWatcher fw = null;

        #region Intern Loading functies
        private int loadInt32()
        {
            return binReader.ReadInt32();
        }

        /// <summary>
        /// Any nonzero 32-bit value reads as true.
        /// </summary>
        private bool loadInt32AsBool()
        {
            return (binReader.ReadInt32() != 0);
        }

        private uint loadUInt32()
        {
            return binReader.ReadUInt32();
        }

        private float loadFloat()
        {
            return binReader.ReadSingle();
        }

        private Vector3 loadVec3()
        {
            // C# evaluates arguments left to right, so the three floats are taken as X, Y and Z in
            // file order.
            return new Vector3(loadFloat(), loadFloat(), loadFloat());
        }

        /// <summary>
        /// Reads count vectors in a row; a count of 0 gives an empty array.
        /// </summary>
        private Vector3[] loadVec3(int count)
        {
            Vector3[] v = new Vector3[count];
            for (int i = 0; i < count; i++)
                v[i] = loadVec3();
            return v;
        }

        private Vector4 loadVec4()
        {
            return new Vector4(loadFloat(), loadFloat(), loadFloat(), loadFloat());
        }

        private Quaternion loadQuat()
        {
            // Passed in file order to OpenTK's Quaternion(x, y, z, w), so the file stores w last.
            return new Quaternion(loadFloat(), loadFloat(), loadFloat(), loadFloat());
        }

        private int[] loadIntArray3()
        {
            return new int[3] { loadInt32(), loadInt32(), loadInt32() };
        }

        private Int3 loadInt3()
        {
            return new Int3(loadInt32(), loadInt32(), loadInt32());
        }

        /// <summary>
        /// Reads chars up to a zero char, which is consumed but not kept; a leading zero gives an
        /// empty string. BinaryReader's default UTF-8 decoding reads one byte per ASCII char.
        /// </summary>
        private string loadString()
        {
            string s = "";
            char c = binReader.ReadChar();
            while (c != 0)
            {
                s += c;
                c = binReader.ReadChar();
            }
            return s;
        }

        private FloatAnimation loadFloatAnimation() { return loadFloatAnimation(0.0f); }

        /// <summary>
        /// Block layout: an Int32 count, then count pairs of floats, with offset added to the
        /// second float of each pair. For example, count 2, offset 1 and pairs (a, b), (c, d) give
        /// keyframes (a, b+1) and (c, d+1). Keys are added in file order and SortKeys runs once
        /// afterwards. A count of 0 returns null, not an empty animation.
        /// </summary>
        private FloatAnimation loadFloatAnimation(float offset)
        {
            int count = loadInt32();
            Debug.Assert(count >= 0);
            if (count == 0) return null;
            FloatAnimation fa = new FloatAnimation();
            for (int i = 0; i < count; i++)
                fa.Add(new Keyframe(loadFloat(), loadFloat()+offset), false);
            fa.SortKeys();
            return fa;
        }

        private Float3Animation loadFloat3Animation() { return loadFloat3Animation(new Vector3(0.0f, 0.0f, 0.0f)); }

        /// <summary>
        /// Three float blocks follow in X, Y, Z order, each shifted by the matching offset
        /// component.
        /// </summary>
        private Float3Animation loadFloat3Animation(Vector3 offset)
        {
            Float3Animation f3a = new Float3Animation();
            f3a.X = loadFloatAnimation(offset.X);
            f3a.Y = loadFloatAnimation(offset.Y);
            f3a.Z = loadFloatAnimation(offset.Z);

            // When no axis has keys the whole track is null, so callers test one reference to see
            // whether anything was animated.
            if (f3a.X == null && f3a.Y == null && f3a.Z == null) f3a = null;

            return f3a;
        }
        #endregion

        /// <summary>
        /// Layout: Int32 magic, a zero-terminated version string, then an Int32 version number.
        /// Both checks are Debug.Assert, so they only take effect in debug builds.
        /// </summary>
        private void loadHeader()
        {
            int magic = binReader.ReadInt32();
            Debug.Assert(magic == 1337, "wrong magic number, most likely not an utd file");
            log.TraceInformation("Succesfully opened {0}", scene.Filename);
            String version_string = loadString();
            version = loadInt32();
            log.TraceInformation("Version string {0}, number {1}", version_string, version);
            Debug.Assert(version >= 5, "file version mismatch, want 5 or higher, got " + version);
        }

        /// <summary>
        /// Each object record is followed at once by its own children, read by the recursive call,
        /// so the file stores the object tree depth-first, each level starting with an Int32 count.
        /// </summary>
        private void loadGeometry(SceneNode node)
        {
            int numGeom = loadInt32();
            for (int i = 0; i < numGeom; i++)
            {
                int geomSig = loadInt32();
                Debug.Assert(geomSig == gOBJECT3D, "Error while loading "+scene.Filename);

                Object3d object3d = new Object3d();
                object3d.Name = loadString();
                string parent = loadString();
                // Found by name among nodes already loaded; a name that has not been read yet
                // gives null.
                object3d.Parent = scene.Root.findNodeByName(parent);
                object3d.Owner = scene;

                // Objects named wat0r, in any case, get the built-in Builtin_Wat0rMaterial; the
                // stored material name is still read so the stream stays aligned.
                if (object3d.Name.ToLower() == "wat0r")
                {
                    object3d.Material = (MaterialBase)scene.Root.findNodeByName("Builtin_Wat0rMaterial");
                    loadString();
                }
                else
                    object3d.Material = (MaterialBase)scene.Root.findNodeByName(loadString());

                // Fallback for a material name that was not loaded. Casting null gives null, but a
                // non-material node with that name makes the cast throw.
                if (object3d.Material == null)
                    object3d.Material = (MaterialBase)scene.Root.findNodeByName("Builtin_DefaultMaterial");

                object3d.Position = loadVec3();
                object3d.Rotation = loadQuat();
                object3d.Scale = loadVec3();

                //geometry
                int numVerts = loadInt32();
                object3d.Vertices = loadVec3(numVerts);

                int numNormals = loadInt32();
                // With no stored normals, one +Z normal is put in so Normals is never empty; the
                // face normal indices are still read from the file.
                if (numNormals == 0)
                {
                    // hack
                    object3d.Normals = new Vector3[1];
                    object3d.Normals[0] = new Vector3(0.0f, 0.0f, 1.0f);
                }
                else
                    object3d.Normals = loadVec3(numNormals);

                int numChannels = loadInt32();
                // One array per texture channel, each with its own count of three-float texture
                // vertices.
                object3d.TexChannels = new Vector3[numChannels][];

                for (int j = 0; j < numChannels; j++)
                {
                    int numTVerts = loadInt32();
                    object3d.TexChannels[j] = loadVec3(numTVerts);
                }

                int numTris = loadInt32();
                object3d.Faces = new TriFace[numTris];
                // Stored apart from numChannels and applied to every face of this object.
                int numTexChannels = loadInt32();

                for (int j = 0; j < numTris; j++)
                {
                    TriFace face = new TriFace();
                    // Indexed [channel, corner]; numTexChannels 2 gives a 2×3 table filled channel
                    // by channel.
                    face.TexCoord = new int[numTexChannels, 3];

                    face.Vertex = loadIntArray3();
                    face.Normal = loadIntArray3();
                    // Each face carries this Int32 between its normal and texture indices; reading
                    // it keeps the following fields aligned.
                    int flipHalf = loadInt32();
                    for (int k = 0; k < numTexChannels; k++)
                    {
                        face.TexCoord[k, 0] = loadInt32();
                        face.TexCoord[k, 1] = loadInt32();
                        face.TexCoord[k, 2] = loadInt32();
                    }
                    object3d.Faces[j] = face;
                }

                // Position, rotation and scale tracks follow the faces. The animation node, named
                // after the object, becomes a child only if at least one track has keys.
                PRSAnimation prs = new PRSAnimation();
                prs.Position = loadFloat3Animation();
                prs.Rotation = loadFloat3Animation();
                prs.Scale = loadFloat3Animation();
                prs.Name = object3d.Name + "_PRSAnim";

                log.TraceInformation("prs: "+prs);

                if (prs.Position != null || prs.Rotation != null || prs.Scale != null)
                    object3d.Children.Add(prs);

                // Added to the caller's node, so top-level objects go under the root and nested
                // ones under their parent object, apart from the Parent found by name above.
                node.Children.Add(object3d);

                loadGeometry(object3d);
            }
        }

        /// <summary>
        /// All targets are read before any camera, so a camera's target name can be found among
        /// targets already added to the tree.
        /// </summary>
        private void loadCameras(SceneNode node)
        {
            #region Load Targets
            int numTargets = loadInt32();
            for (int i = 0; i < numTargets; i++)
            {
                int targetSig = loadInt32();
                Debug.Assert(targetSig == gTARGET, "Error while Loading Target ");

                CamTarget tar = new CamTarget();
                tar.Name = loadString();
                string parent = loadString();
                tar.Parent = scene.Root.findNodeByName(parent);
                tar.Owner = scene;
                // A target stores only a position and its animation tracks, with no rotation or
                // scale.
                tar.Position = loadVec3();

                PRSAnimation prs = new PRSAnimation();
                prs.Position = loadFloat3Animation();
                prs.Rotation = loadFloat3Animation();
                prs.Scale = loadFloat3Animation();
                prs.Name = tar.Name + "_PRSAnim";

                log.TraceInformation("t prs: " + prs);

                if (prs.Position != null || prs.Rotation != null || prs.Scale != null)
                    tar.Children.Add(prs);

                node.Children.Add(tar);
                log.TraceInformation("Target {0}", tar);
            }
            #endregion

            #region Load Camera
            int numCams = loadInt32();
            for (int i = 0; i < numCams; i++)
            {
                int camSig = loadInt32();
                Debug.Assert(camSig == gCAMERA, "Error while Loading Camera ");

                Camera cam = new Camera();
                cam.Name = loadString();
                string parent = loadString();
                cam.Parent = scene.Root.findNodeByName(parent);
                cam.Owner = scene;
                cam.Position = loadVec3();
                // Found by name; an unknown name gives null, and a node of another type makes the
                // cast throw.
                cam.Target = (CamTarget)scene.Root.findNodeByName(loadString());

                // Cameras store a position track, one roll track and a scale track rather than a
                // full rotation.
                LooakatCameraAnimation lkca = new LooakatCameraAnimation();
                lkca.Position = loadFloat3Animation();
                lkca.Roll = loadFloatAnimation();
                lkca.Scale = loadFloat3Animation();
                lkca.Name = cam.Name + "_LookatCamAnim";

                log.TraceInformation("t lookat: " + lkca);

                if (lkca.Position != null || lkca.Roll != null || lkca.Scale != null)
                    cam.Children.Add(lkca);

                node.Children.Add(cam);
                log.TraceInformation("Cam {0}", cam);
            }
            #endregion
        }

        /// <summary>
        /// Each light record must be read in exactly this field order, followed by the same
        /// three-track animation block as objects.
        /// </summary>
        private void loadLights(SceneNode node)
        {
            int numLights = loadInt32();
            for (int i = 0; i < numLights; i++)
            {
                int lightSig = loadInt32();
                Debug.Assert(lightSig == gLIGHT, "Error while Loading Light " + lightSig);


                Talnetec.Core.Engine3d.Light light = new Talnetec.Core.Engine3d.Light();
                light.Name = loadString();
                string parent = loadString();
                light.Parent = scene.Root.findNodeByName(parent);
                light.Owner = scene;
                light.Position = loadVec3();
                // Four floats stored as a Vector4 as they are, not through loadQuat.
                light.Rotation = loadVec4();
                light.LightNr = loadInt32();
                // Enum casts accept any integer, so an unlisted value is kept without error.
                light.Type = (LightType)loadInt32();
                // The file stores colour as RGB; alpha is then set to 1 in place, which compiles
                // only because Color is a field.
                light.Color = new Vector4(loadVec3());
                light.Color.W = 1.0f;
                light.Multiplier = loadFloat();
                light.NearAttenStart = loadFloat();
                light.NearAttenEnd = loadFloat();
                light.FarAttenStart = loadFloat();
                light.FarAttenEnd = loadFloat();
                light.AttenType = (LightAttenuationType)loadInt32();
                light.AttenRadius = loadFloat();

                PRSAnimation prs = new PRSAnimation();
                prs.Position = loadFloat3Animation();
                prs.Rotation = loadFloat3Animation();
                prs.Scale = loadFloat3Animation();
                prs.Name = light.Name + "_PRSAnim";

                if (prs.Position != null || prs.Rotation != null || prs.Scale != null)
                    light.Children.Add(prs);

                node.Children.Add(light);
                // Set once any light is loaded; a file with no lights leaves it unchanged.
                scene.ContainsLights = true;
            }
        }

        /// <summary>
        /// Each record has a signature, whose mismatch throws Error rather than asserting, then an
        /// Int32 type and a layout that depends on the type. The string "None" marks a missing
        /// texture. Materials are parented to node before geometry looks them up by name.
        /// </summary>
        private void loadMaterials(SceneNode node)
        {
            int nummats = loadInt32();
            for (int i = 0; i < nummats; i++)
            {
                int matSig = loadInt32();
                if (matSig != gMATERIAL)
                    throw new Error("Error while Loading Material " + matSig + ": " + scene.Filename);
                MaterialType materialType = (MaterialType)loadInt32();

                MaterialBase material = null;

                switch (materialType)
                {
                    case MaterialType.TexName:
                        {
                            TexNameMaterial tnm = new TexNameMaterial();
                            tnm.Owner = scene;
                            tnm.Parent = node;
                            tnm.Name = loadString();
                            string map1 = loadString();
                            // The map name is passed to LoadTexture without the DataDir prefix.
                            tnm.Map1 = TextureManager.LoadTexture(map1, "Je.hebt.een.verkeerde.texture.opgegeven.in.max.bij.texturename.fx.shader.com.org.pif (" + map1 + " zit niet in texturemanager, dus)");
                            material = tnm;
                            break;
                        }
                    case MaterialType.Blend:
                        {
                            BlendMaterial blend = new BlendMaterial();
                            blend.Owner = scene;
                            blend.Parent = node;
                            blend.Name = loadString();
                            String map1 = loadString();
                            // "None" leaves the map null; any other name is prefixed with DataDir.
                            if (map1 == "None")
                                blend.Map1 = null;
                            else
                                blend.Map1 = TextureManager.LoadTexture(DataDir + map1);

                            String map2 = loadString();
                            if (map2 == "None")
                                blend.Map2 = null;
                            else
                                blend.Map2 = TextureManager.LoadTexture(DataDir + map2);

                            String mask = loadString();
                            if (mask == "None")
                            {
                                // A missing mask or light map trips an assertion in debug builds;
                                // release builds carry on with a null texture.
                                Debug.Assert(false, "Error while Loading Blend Material (" + blend.Name + "): Mask not set");
                                blend.Mask = null;
                            }
                            else
                                blend.Mask = TextureManager.LoadTexture(DataDir + mask, DataDir+mask);

                            String lightMap = loadString();
                            if (lightMap == "None")
                            {
                                Debug.Assert(false, "Error while Loading Blend Material (" + blend.Name + "): Lightmap not set");
                                blend.LightMap = null;
                            }
                            else
                                blend.LightMap = TextureManager.LoadTexture(DataDir+lightMap, DataDir+lightMap);

                            material = blend;
                            break;
                        }
                    case MaterialType.Cell:
                        {
                            CellShadedMaterial cel = new CellShadedMaterial();
                            cel.Owner = scene;
                            cel.Parent = node;
                            cel.Name = loadString();
                            cel.CellColor = loadVec4();
                            cel.OutlineColor = loadVec4();
                            cel.lineWidth = loadFloat();
                            String cellGradientname = loadString();
                            // No "None" check here, and both wrap modes are set to clamp right
                            // away, so sampling at the gradient's ends does not wrap to the other
                            // side.
                            cel.CellGradient = TextureManager.LoadTexture(DataDir + cellGradientname, DataDir + cellGradientname);
                            cel.CellGradient.ClampS = OpenTK.Graphics.OpenGL.TextureWrapMode.ClampToEdge;
                            cel.CellGradient.ClampT = OpenTK.Graphics.OpenGL.TextureWrapMode.ClampToEdge;
                            material = cel;
                            break;
                        }
                    case MaterialType.Lightmap:
                        {
                            LightmapMaterial lm = new LightmapMaterial();
                            lm.Owner = scene;
                            lm.Parent = node;
                            lm.Name = loadString();
                            lm.EffectFilename = loadString();
                            lm.Technique = loadInt32();
                            lm.FallbackMaterial = loadString();

                            String diffFn = loadString();
                            // Both map names are read and checked before the channel numbers; a
                            // missing map throws and ends the load.
                            if (diffFn == "None") throw new Error("Lightmap Material `" + lm.Name + "` has no diffuse map.");

                            String lightFn = loadString();
                            if (lightFn == "None") throw new Error("Lightmap Material `" + lm.Name + "` has no light map.");

                            lm.DiffuseChannel = loadInt32();
                            lm.LightChannel = loadInt32();

                            // Textures load only after the whole record is read; the casts need
                            // LoadTexture to return a TextureFile.
                            lm.DiffuseMap = (TextureFile)TextureManager.LoadTexture(DataDir + diffFn, DataDir + diffFn);
                            lm.LightMap = (TextureFile)TextureManager.LoadTexture(DataDir + lightFn, DataDir + lightFn);

                            material = lm;
                            break;
                        }
                    case MaterialType.Standard:
                        {
                            StandardMaterial sm = new StandardMaterial();
                            sm.Owner = scene;
                            sm.Parent = node;
                            sm.Name = loadString();
                            sm.Wireframe = loadInt32AsBool();
                            sm.WireSize = loadInt32();
                            sm.TwoSided = loadInt32AsBool();
                            sm.Faceted = loadInt32AsBool();

                            // One opacity value becomes the alpha of ambient, diffuse and
                            // specular; opacity 0.5 with diffuse (1, 0, 0) gives (1, 0, 0, 0.5).
                            float opacity = loadFloat();
                            sm.AmbientColor = new Vector4(loadVec3());
                            sm.AmbientColor.W = opacity;

                            sm.DiffuseColor = new Vector4(loadVec3());
                            sm.DiffuseColor.W = opacity;

                            sm.SpecularColor = new Vector4(loadVec3());
                            sm.SpecularColor.W = opacity;

                            sm.SpecularLevel = loadInt32();
                            sm.Glossiness = loadInt32();

                            int selfIllu = loadInt32();
                            // One stored integer is copied into all four parts, so 100 gives (100,
                            // 100, 100, 100).
                            sm.SelfIllumination = new Vector4(selfIllu, selfIllu, selfIllu, selfIllu);

                            String diffuseMapFn = loadString();
                            if (diffuseMapFn == "None")
                                sm.DiffuseMap = null;
                            else
                                sm.DiffuseMap = TextureManager.LoadTexture(DataDir+diffuseMapFn, DataDir+diffuseMapFn, true);

                            material = sm;
                            break;
                        }
                    default:
                        Debug.Assert(false, "Error loading material: Unkown material type " + materialType + ": " + scene.Filename);
                        break;
                }

                Debug.Assert(material != null, "Material load error, Unknown type: " + materialType);
                node.Children.Add(material);
            }
        }

        #region scenelist werk
        /// <summary>
        /// Points the scene at filename, setting both Filename and Key, opens it through Kak.Open
        /// behind a 409600-byte (400 KiB) buffer, and reads the sections in order.
        /// </summary>
        private void loadInto(ref Scene3d scene, string filename)
        {
            // Must be set before any section reader runs, since they read scene.Filename and
            // scene.Root.
            this.scene = scene;
            scene.Filename = filename;
            scene.Key = filename;
            log.TraceInformation("Loading " + filename);
            
            using (var stream = new System.IO.BufferedStream(Kak.Open(filename), 409600))
            using (binReader = new BinaryReader(stream))
            {
                log.TraceInformation("Found " + filename);
                loadHeader();
                loadMaterials(scene.Root);
                loadGeometry(scene.Root);
                loadCameras(scene.Root);
                loadLights(scene.Root);
                log.TraceInformation("Closing " + filename);
                binReader.Close();
            }
        }
        #endregion

        #region Interface
        /// <summary>
        /// Makes a new scene, and if the file's directory under Kak.DemoDir exists, sends that
        /// directory's change events to the scene's fw_Changed before loading. No filter is set, so
        /// a change to any file in the directory raises the event.
        /// </summary>
        public Scene3d Load(string filename)
        {
            fw = new FileSystemWatcher();
            // For "scenes/a.utd" this is Kak.DemoDir + "scenes", so DemoDir needs a trailing
            // separator to form a valid path.
            String pathname = Kak.DemoDir + Path.GetDirectoryName(filename);

            scene = new Scene3d();

            // enable directory watching
            if (Directory.Exists(pathname))
            {
                log.TraceInformation("Watching path: {0}", pathname);
                fw.Path = pathname;
                fw.Changed += new FileSystemEventHandler(scene.fw_Changed);
                fw.EnableRaisingEvents = true;
            }

            loadInto(ref scene, filename);
            return scene;
        }

        /// <summary>
        /// Polled: when the scene's readyToReload flag is set, it is reset, re-read from its stored
        /// Filename into the same object, and its display lists are compiled again.
        /// </summary>
        public void CheckReload(ref Scene3d scene)
        {

            if (scene.readyToReload)
            {
                scene.Reset();
                loadInto(ref scene, scene.Filename);
                scene.CompileAllDisplayLists();
                // Cleared only after a reload succeeds; if loading throws, the flag stays set and
                // the next call tries again.
                scene.readyToReload = false;
            }
        }
        #endregion
    }
}
