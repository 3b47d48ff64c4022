/*
 * Reads a binary scene file into a Scene3d tree by reading fields strictly in file order through
 * one BinaryReader. The file has a header followed by materials, geometry, camera targets, cameras
 * and lights, in that order. The order matters because later sections find earlier nodes by name
 * through the scene root: objects find their materials and parents, and cameras find their
 * targets. Each reader method consumes exactly the fields of its record, so reading one field too
 * many or too few shifts every later read. Load sets the reader, file name and scene as instance
 * state, so one loader handles one load at a time.
 */
using System;
using System.IO;
using System.Collections; using System.Collections.Generic;

namespace Talnetec.Effects
{
    using Talnetec.Core;
    using Talnetec.Core.Math3d;
    using Talnetec.Core.Mesh;
    using Talnetec.Core.Log;
    public class UtdLoader
    {
        const int gOBJECT3D = 860504655;
        const int gMATERIAL = 1163149645;
        const int gLIGHT = 1413957964;
        const int gCAMERA = 1162690883;
        const int gTARGET = 1196573012;

        /// <summary>
        /// Created in Load and closed there; every load* helper reads from it.
        /// </summary>
        private BinaryReader binReader;
        private string filename;

        private int version;

        private Scene3d scene;
        Logger console = Logger.GetLogger("ütd");
        /// <summary>
        /// Prefix for texture paths in most material types; Utd sets it to the scene file's folder.
        /// </summary>
        public string DataDir = "";
        private int loadInt32()
        {
            return binReader.ReadInt32();
        }
        private bool loadInt32AsBool()    //Maxscripter heeft op de een of andere rare manier geen boolean gerigestreerd. Esoterisch schrijven in max dmv. 32-bit integers zou!?
        {
            // Any nonzero value counts as true.
            return binReader.ReadInt32() != 0;
        }
        private UInt32 loadUInt32()
        {
            return (binReader.ReadUInt32());
        }

        private float loadFloat()
        {
            return binReader.ReadSingle();
        }
        private Vec3 loadVec3()
        {
            // C# evaluates arguments left to right, so X, Y and Z are read in file order.
            return new Vec3(loadFloat(), loadFloat(), loadFloat());
        }
        private Vec3[] loadVec3(int count)
        {
            // Reads count * 3 floats; a count of 0 gives an empty array.
            Vec3[] vecs = new Vec3[count];
            for (int i = 0; i < count; i++)
                vecs[i] = loadVec3();
            return vecs;
        }
        private Vec4 loadVec4()
        {
            return new Vec4(loadFloat(), loadFloat(), loadFloat(), loadFloat());
        }
        private int[] loadIntArray3()
        {
            int[] ints = new int[3];
            ints[0] = loadInt32();
            ints[1] = loadInt32();
            ints[2] = loadInt32();
            return ints;
        }
        private Int3 loadInt3()
        {
            return new Int3(loadInt32(), loadInt32(), loadInt32());
        }
        /// <summary>
        /// Reads characters up to a NUL terminator. ReadChar decodes with the reader's encoding,
        /// which defaults to UTF-8, so a character may use more than one byte. A leading NUL gives
        /// "". The end of the stream throws instead of ending the string.
        /// </summary>
        private String loadString()
        {
            String s = "";
            char c = binReader.ReadChar();
            while (c != '\0')
            {
                s = s + c;
                c = binReader.ReadChar();
            }
            return s;
        }
        private FloatAnimation loadFloatAnimation()
        {
            return loadFloatAnimation(0);
        }
        /// <summary>
        /// Each key is a pair of floats, and the offset is added only to the second float. Example:
        /// pair (10, 2) with offset 1 becomes Keyframe(10, 3). A negative count skips the loop and
        /// returns an empty animation, not null.
        /// </summary>
        private FloatAnimation loadFloatAnimation(float offset)
        {
            int keycount = loadInt32();
            if (keycount == 0) //geen keys? null object dan.
                return null;
            FloatAnimation floatanimation = new FloatAnimation();
            for (int i = 0; i < keycount; i++)
            {
                floatanimation.Keys.Add(new Keyframe(loadFloat(), loadFloat()+offset));
            }
            return floatanimation;
        }
        private Float3Animation loadFloat3Animation()
        {
            return loadFloat3Animation(new Vec3(0, 0, 0)); 
        }
        /// <summary>
        /// Reads the X, Y and Z tracks in that order. The result is null only when all three are
        /// empty; a single empty axis stays null inside a non-null result.
        /// </summary>
        private Float3Animation loadFloat3Animation(Vec3 offset)
        {
            Float3Animation float3 = new Float3Animation();
            float3.X = loadFloatAnimation(offset.X);
            float3.Y = loadFloatAnimation(offset.Y);
            float3.Z = loadFloatAnimation(offset.Z);

            if (float3.X == null && float3.Y == null && float3.Z == null)
                float3 = null;
            return float3;
        }
        private void loadHeader()
        {
            // The leading int is read to advance past it and is not checked.
            int dmc = binReader.ReadInt32();
            
            console.WriteLine("Succesfully opened {0}", filename);
            String versionStr = loadString();
            // Stored in the loader but not consulted by any of the readers shown.
            version = loadInt32();
            console.WriteLine("Version string {0}, number {1}", versionStr, version);
        }
        /// <summary>
        /// Reads a counted list of objects. Each object's own children follow it directly and are
        /// read by the recursive call at the end of the loop, so the file nests objects
        /// depth-first. A count of 0 ends that branch.
        /// </summary>
        private void loadGeometry(SceneNode node)
        {
            int count = loadInt32();
            for (int i = 0; i < count; i++)
            {
                int loadCount = loadInt32();
                Object3d obj = new Object3d();
                obj.Name = loadString();
                String parent = loadString();
                // The name is looked up from the scene root, so a parent must appear earlier in
                // the file than its child.
                obj.Parent = scene.Root.findNodeByName(parent);                
                obj.Owner = scene;
                // Material names resolve against the materials loaded before geometry.
                // Builtin_DefaultMaterial is used when the lookup yields null, so it must itself
                // be among the loaded materials.
                obj.Material = (MaterialBase)scene.Root.findNodeByName(loadString());
                if (obj.Material == null)
                    obj.Material = (MaterialBase)scene.Root.findNodeByName("Builtin_DefaultMaterial");

                obj.Position = loadVec3();
                obj.Rotation = loadVec4();
                obj.Scale = loadVec3();                

                int vertexCount = loadInt32();
                obj.Vertices = loadVec3(vertexCount);
                int normalCount = loadInt32();
                // With no normals in the file, one placeholder pointing along +Z keeps the array
                // non-empty.
                if (normalCount == 0)
                {
                    obj.Normals = new Vec3[1];
                    obj.Normals[0] = new Vec3(0, 0, 1);
                }
                else
                {
                    obj.Normals = loadVec3(normalCount);
                }

                int texChannels = loadInt32();
                // Each channel holds its own count of Vec3 coordinates, so channels can differ in
                // length.
                obj.TexChannels = new List<Vec3>[texChannels];
                for (int texNr = 0; texNr < texChannels; texNr++)
                {
                    int texVertexCount = loadInt32();
                    List<Vec3> texVecs = new List<Vec3>();
                    for (int texVertex = 0; texVertex < texVertexCount; texVertex++)
                    {
                        Vec3 texVec = loadVec3();
                        texVecs.Add(texVec);
                    }
                    obj.TexChannels[texNr] = texVecs;
                }



                int faceCount = loadInt32();
                obj.Faces = new TriFace[faceCount];
                // One texcoord count is read per object and applies to every face. Example: with 2
                // channels each face is 3 + 3 + 1 + 6 = 13 ints.
                int texcoordCount = loadInt32();
                for (int f = 0; f < faceCount; f++)
                {
                    TriFace face= new TriFace();
                    face.TexCoord = new int[texcoordCount,3];
                    face.Vertex = loadIntArray3();
                    face.Normal = loadIntArray3();
                    face.MatID = loadInt32();
                    for (int t = 0; t < texcoordCount; t++)
                    {
                        face.TexCoord[t,0] = loadInt32();
                        face.TexCoord[t,1] = loadInt32();
                        face.TexCoord[t,2] = loadInt32();
                    }
                    obj.Faces[f] = face;
                }



                // Position, rotation and scale are each three axis tracks, read in that order.
                PRSAnimation animation = new PRSAnimation();
                animation.Position = loadFloat3Animation();


                animation.Rotation = loadFloat3Animation();
                animation.Scale = loadFloat3Animation();
                
                animation.Name = obj.Name + "_PRSAnim";
                console.WriteLine("prs: " + animation);
                
                // Attached only when at least one track has keys, so static objects get no
                // animation child.
                if (animation.Position != null || animation.Rotation != null || animation.Scale != null)
                    obj.Children.Add(animation);

                // Runs after vertices, normals, texture channels and faces are all filled in.
                obj.CalculateTangents();

                // Added before the recursion so the object's children are read immediately after
                // its own record.
                node.Children.Add(obj);
                loadGeometry(obj);
            }
        }
        private void loadCameras(SceneNode node)
        {
            // Targets are read before cameras so each camera can find its target by name.
            int count = loadInt32();
            
            for (int i = 0; i < count; i++)
            {
                
                int loadCount = loadInt32();
                CamTarget obj = new CamTarget();
                obj.Name = loadString();
                obj.Parent = scene.Root.findNodeByName(loadString());
                obj.Owner = scene;

                obj.Position = loadVec3();
                PRSAnimation animation = new PRSAnimation();
                animation.Position = loadFloat3Animation();
                animation.Rotation = loadFloat3Animation();
                animation.Scale = loadFloat3Animation();

                animation.Name = obj.Name + "_PRSAnim";
                console.WriteLine("t prs: " + animation);
                
                if (animation.Position != null || animation.Rotation != null || animation.Scale != null)
                    obj.Children.Add(animation);

                node.Children.Add(obj);
                console.WriteLine("Target {0}",obj);
            }

            int camCount = loadInt32();
            for (int i = 0; i < camCount; i++)
            {
                
                int loadCount = loadInt32();
                Camera obj = new Camera();
                obj.Name = loadString();
                obj.Parent = scene.Root.findNodeByName(loadString());
                obj.Owner = scene;

                obj.Position = loadVec3();
                // The named node is cast to CamTarget, so the name must refer to a target read in
                // the loop above.
                obj.Target = (CamTarget)scene.Root.findNodeByName(loadString());

                // Camera tracks differ from objects: a single roll track replaces the three
                // rotation tracks.
                LooakatCameraAnimation animation = new LooakatCameraAnimation();
                animation.Position = loadFloat3Animation();
                animation.Roll = loadFloatAnimation();
                animation.Scale = loadFloat3Animation();

                animation.Name = obj.Name + "_LookatCamAnim";
                console.WriteLine("t lookat: " + animation);
                // As with objects, the animation is attached only if a track has keys.
                if (animation.Position != null || animation.Roll != null || animation.Scale != null)
                    obj.Children.Add(animation);

                node.Children.Add(obj);
                console.WriteLine("Cam {0}", obj);
            }
        }
        private void loadLights(SceneNode node)
        {
            int count = loadInt32();
            for (int i = 0; i < count; i++)
            {
                
                int loadCount = loadInt32();
                Light obj = new Light();


                obj.Name = loadString();
                obj.Parent = scene.Root.findNodeByName(loadString());
                obj.Owner = scene;

                obj.Position = loadVec3();
                obj.Rotation = loadVec4();
                obj.LightNr = loadInt32();
                obj.Type = (LightType)loadInt32();
                // The file stores RGB only; alpha is always 1.
                obj.Color = new Vec4(loadVec3(),1);
                obj.Multiplier = loadFloat();
                obj.NearAttenStart = loadFloat();
                obj.NearAttenEnd = loadFloat();
                obj.FarAttenStart = loadFloat();
                obj.FarAttenEnd = loadFloat();
                obj.AttenType = (LightAttenuationType)loadInt32();
                obj.AttenRadius = loadFloat();

                PRSAnimation animation = new PRSAnimation();
                animation.Position = loadFloat3Animation();
                animation.Rotation = loadFloat3Animation();
                animation.Scale = loadFloat3Animation();

                animation.Name = obj.Name + "_PRSAnim";
                
                if (animation.Position != null || animation.Rotation != null || animation.Scale != null)
                    obj.Children.Add(animation);

                node.Children.Add(obj);

                // Set inside the loop, so the flag is raised only when at least one light is read.
                scene.ContainsLights = true;
            }
        }
        /// <summary>
        /// Each record holds an unused int, a type code and then fields that depend on the type.
        /// For a type not in the switch, mat stays null, that null is still added to the node, and
        /// no type-specific fields are read.
        /// </summary>
        private void loadMaterials(SceneNode node)
        {
            int count = loadInt32();
            for (int i = 0; i < count; i++)
            {
                int loadCount = loadInt32();
                MaterialType mat_type = (MaterialType)loadInt32();
                MaterialBase mat = null;
                switch (mat_type)
                {
                    case MaterialType.TexName:
                        {
                            TexNameMaterial material = new TexNameMaterial();
                            material.Owner = scene;
                            // Materials hang directly under the given node, which is the scene
                            // root, so objects can find them by name.
                            material.Parent = node;
                            material.Name = loadString();
                            // Unlike the other types, this texture name is passed without the
                            // DataDir prefix.
                            material.Map1 = TextureManager.LoadTexture(loadString(),"Je.hebt.een.verkeerde.texture.opgegeven.in.max.bij.texturename.fx.shader.com.org.pif");
                            mat = (MaterialBase)material;
                        }
                        break;
                    case MaterialType.Blend:
                        {
                            BlendMaterial material = new BlendMaterial();
                            material.Owner = scene;
                            material.Parent = node;
                            material.Name = loadString();
                            String map1 = loadString();
                            // The literal "None" means no map is assigned.
                            if (map1 == "None")
                                material.Map1 = null;
                            else
                                material.Map1 = TextureManager.LoadTexture(DataDir + map1);
                            String map2 = loadString();
                            if (map2 == "None")
                                material.Map2 = null;
                            else
                                material.Map2 = TextureManager.LoadTexture(DataDir + map2);
                            String mask = loadString();
                            if (mask == "None")
                                material.Mask = null;
                            else
                            { 
                                // The same path is passed as both arguments.
                                material.Mask = TextureManager.LoadTexture(DataDir + mask, DataDir + mask); 
                            }

                            mat = (MaterialBase)material;
                        }
                        break;
                    case MaterialType.CellShaded:
                        {
                            CellShadedMaterial material = new CellShadedMaterial();
                            material.Owner = scene;
                            material.Parent = node;
                            
                            material.Name = loadString();

                            material.CellColor = loadVec4();
                            material.OutlineColor = loadVec4();
                            material.lineWidth = loadFloat();

                            // There is no "None" check here, so a texture name is always loaded.
                            String celltex = loadString();
                            material.CellGradient = TextureManager.LoadTexture(DataDir + celltex, DataDir + celltex);
                            // Clamping stops the gradient wrapping round at its ends.
                            material.CellGradient.ClampS = OpenTK.Graphics.TextureWrapMode.ClampToEdge;
                            material.CellGradient.ClampT = OpenTK.Graphics.TextureWrapMode.ClampToEdge;
                            
                            mat = (MaterialBase)material;
                        }
                        break;
                    case MaterialType.LightMap:
                        {
                            LightmapMaterial material = new LightmapMaterial();
                            material.Owner = scene;
                            material.Parent = node;

                            material.Name = loadString();
                            material.EffectFilename = loadString();
                            material.Technique = loadInt32();
                            material.FallbackMaterial = loadString();
                            // Both texture names come before the two channel ints, and textures
                            // are loaded only after all fields are read.
                            String diffuse = loadString();
                            String lightmap = loadString();
                            material.DiffuseChannel = loadInt32();
                            material.LightChannel = loadInt32();
                            material.DiffuseMap = TextureManager.LoadTexture(DataDir + diffuse, DataDir + diffuse);
                            material.LightMap = TextureManager.LoadTexture(DataDir + lightmap, DataDir + lightmap);

                            mat = (MaterialBase)material;
                        }
                        break;
                    case MaterialType.Builtin:
                        {
                            StandardMaterial material = new StandardMaterial();
                            material.Owner = scene;
                            material.Parent = node;

                            material.Name = loadString();
                            material.Wireframe = loadInt32AsBool();
                            material.WireSize = loadInt32();
                            material.TwoSided = loadInt32AsBool();
                            material.Faceted = loadInt32AsBool();
                            // One opacity value is the alpha for all three colors. Example:
                            // opacity 0.5 with diffuse (1, 0, 0) gives (1, 0, 0, 0.5).
                            float opacity = loadFloat();
                            material.AmbientColor = new Vec4(loadVec3(), opacity);
                            material.DiffuseColor = new Vec4(loadVec3(), opacity);
                            material.SpecularColor = new Vec4(loadVec3(), opacity);
                            material.SpecularLevel = loadInt32();
                            material.Glossiness = loadInt32();
                            // The self-illumination int is converted to float and passed as a
                            // single value to the Vec4 constructor.
                            material.SelfIllumination = new Vec4((float)loadInt32());
                            String map = loadString();
                            if (map == "None")
                                material.DiffuseMap = null;
                            else
                                material.DiffuseMap = TextureManager.LoadTexture(DataDir + map, DataDir + map);

                            mat = (MaterialBase)material;
                        }
                        break;
                }
                node.Children.Add(mat);
            }
        }
        /// <summary>
        /// Each call starts a new scene, so a loader can be reused for other files one after
        /// another.
        /// </summary>
        public Scene3d Load(string filename)
        {
            scene = new Scene3d();
            this.filename = filename;
            scene.Name = filename;
            console.WriteLine("Loading " + filename);
            // Opened before the try block, so a missing file throws here, with no reader left
            // open.
            binReader = new BinaryReader(new BufferedStream(File.Open(filename, FileMode.Open)));
            console.WriteLine("Found " + filename);

            // The section order must match the file's order, and names must be defined before they
            // are looked up.
            try
            {
                loadHeader();
                loadMaterials(scene.Root);
                loadGeometry(scene.Root);
                loadCameras(scene.Root);
                loadLights(scene.Root);

                console.WriteLine("Closing " + filename);
            }
            finally
            {
                // The reader is closed even when a read throws; the exception still propagates and
                // no scene is returned.
                binReader.Close();
            }
            return scene;
        }
    }
}
