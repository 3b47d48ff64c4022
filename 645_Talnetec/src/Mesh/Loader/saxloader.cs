/*
 * Reads a scene from an XML file, decompressing it first when the name ends in .gz, and builds a
 * Scene of materials, meshes and cameras. Load resets the axis conversion and the scene, then
 * loadXmlScene passes each Scene element to loadScene. loadScene gives each section a subtree
 * reader, and each section loader walks its children until the matching end tag, logging and
 * skipping unknown nodes. Keyframe times are frame numbers divided by 25 to give seconds.
 * Materials must precede the geometry that names them, and cameras must precede the targets that
 * aim them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using System.Globalization;
using Talnetec.Core;
using Talnetec.Core.Mesh;
using Talnetec.Core.Math3d;
using ChannelType = Talnetec.Core.Math3d.Keyframer.ChannelType;


namespace Talnetec.Mesh.Loader
{
public class SaxLoader
{



		/// <summary>
		/// Turns keyframe frame numbers into seconds; key time 50 becomes 50 / 25 = 2.0.
		/// </summary>
		private const float fps = 25.0f;
		/// <summary>
		/// Set up in Load by Load3dsToOpenGL, then multiplied onto object, target and camera
		/// matrices and onto camera positions.
		/// </summary>
		private Matrix AxisConvertMatrix;
		private int version;
		/// <summary>
		/// Maps each camera to the name of its target. loadCameras fills it, and loadTargets reads
		/// it to give look-at keys to every camera that names a target.
		/// </summary>
		private Dictionary<Camera, string> cameraTargetsLook = new Dictionary<Camera, string>();
		/// <summary>
		/// Replaced on each Load and filled by the section loaders; loadObject3d, loadFace and
		/// loadShader all read its material table.
		/// </summary>
		public Talnetec.Core.Mesh.Scene scene;
		
		/// <summary>
		/// Prefix for the scene file and for every texture file, so it must end with a path
		/// separator.
		/// </summary>
		public string DataDir="./";

		public Talnetec.Core.Mesh.Scene Load(string fn)
		{

			AxisConvertMatrix = new Matrix();
			AxisConvertMatrix.Load3dsToOpenGL();

			scene = new Talnetec.Core.Mesh.Scene();
			
			XmlReaderSettings settings= new XmlReaderSettings();
			
			settings.IgnoreWhitespace = true;
			settings.IgnoreComments = true;
			
			// The finally block closes this stream even when parsing throws.
			Stream file = new FileStream(DataDir + fn,FileMode.Open);
			
			// Only the extension decides the format; any name not ending in .gz is read as plain
			// XML.
			string ext = System.IO.Path.GetExtension(fn);

			XmlReader r = null;
			
			try
			{
			switch(ext)
			{
			case(".gz"):
				GZipStream gzip = new GZipStream(file,CompressionMode.Decompress,false);
				r = XmlReader .Create(gzip,settings);
				loadXmlScene(r);
				break;
			default:
				r = XmlReader.Create(file,settings);
				loadXmlScene(r);
				break;
			}
		
			}
			finally
			{
			if(r != null)
				r.Close();
			file.Close();
			}
			
			return scene;
		}
		
		private void info(XmlReader r)
		{
			infop(r);
			Console.WriteLine();
		}
		
		/// <summary>
		/// Indents by node depth so the skip logs show where in the tree a node sits.
		/// </summary>
		private void infop(XmlReader r)
		{
			for(int i =0;i < r.Depth;i++)
				Console.Write(" ");
			Console.Write(r.NodeType+" : "+r.Name);
		}
		
		/// <summary>
		/// Every section loop runs until this is true for its own element name.
		/// </summary>
		private bool endTag(XmlReader r, string name)
		{
			return (r.Name == name) && (r.NodeType == XmlNodeType.EndElement);
		}

		private void loadXmlScene(XmlReader r)
		{
			while(r.Read())
			{
			// The Scene element is parsed through a subtree reader and then skipped whole, so the
			// outer loop resumes after its end tag.
			if((r.Name == "Scene") && (r.NodeType == XmlNodeType.Element))
				{
				XmlReader sub = r.ReadSubtree();
				loadScene(sub);
				r.Skip();
				}
			else
				{
				Console.Write("Not Handling Root Node: ");
				info(r);
				}
			}
		}
		
		private void loadScene(XmlReader r)
		{
			r.MoveToContent();
			Debug.Assert(r.Name == "Scene");
	
			// If the attribute is missing, the reader stays on the element and the parse below
			// throws.
			r.MoveToAttribute("version");
			
			version = int.Parse(r.Value);
			// A different version only prints a warning and fails the debug assertion; otherwise
			// loading carries on.
			int hacked_version = 12;
			if(version != hacked_version)
				{
				Console.WriteLine("WARNING: version({0}) different than expected({1}). Loading may fail!",version,hacked_version);
				}
			
			Debug.Assert(version == hacked_version);
			
			// Steps onto the first child. Each case hands the child to a loader as a subtree, and
			// the Skip after the switch moves to the next sibling.
			r.Read();
			while(!endTag(r,"Scene"))
				{
				switch(r.Name)
					{
					case("Geometry"):
						loadGeometry(r.ReadSubtree());
						break;
					case("Materials"):
						loadMaterials(r.ReadSubtree());
						break;
					case("Targets"):
						loadTargets(r.ReadSubtree());
						break;
					case("Cameras"):
						loadCameras(r.ReadSubtree());
						break;
					default:
						Console.Write("Skippin scene node: ");
						info(r);
						break;
					}
				r.Skip();
				}
				
			
			r.Close();
		}
		
		private void loadGeometry(XmlReader r)
		{
			r.MoveToContent();
			Debug.Assert(r.Name == "Geometry");
			
			r.Read();
			while(!endTag(r,"Geometry"))
				{
				switch(r.Name)
					{
					case("Object3d"):
						loadObject3d(r.ReadSubtree());
						r.Skip();
						break;					
					default:
						Console.Write("Skippin Geometry node: ");
						info(r);
						r.Skip();
						break;
					}
				}
			r.Close();
			
		}
		
		private void loadObject3d(XmlReader r)
		{
			// The mesh shares the scene's material table, which faces use to look up materials by
			// name.
			Talnetec.Core.Mesh.Mesh mesh = new Talnetec.Core.Mesh.Mesh(scene.Materials);
			r.MoveToContent();
			Debug.Assert(r.Name == "Object3d");
			
			r.Read();
			while(!endTag(r,"Object3d"))
				{
				switch(r.Name)
					{
					case("Matrix"):
						Matrix _mat;
						// The matrix comes back transposed from loadMatrix and is then multiplied
						// by the axis conversion before it becomes the local axis.
						_mat = loadMatrix(r.ReadSubtree()) * AxisConvertMatrix;
						mesh.LocalAxis = _mat;
						r.Skip();
						break;
					case("Position"):
						loadPosition(r.ReadSubtree(),mesh);
						r.Skip();
						break;
					case("Scale"):
						loadScale(r.ReadSubtree(),mesh);
						r.Skip();
						break;
					case("Rotation"):
						loadRotation(r.ReadSubtree(),mesh);
						r.Skip();
						break;
					case("Vertices"):
						loadVertices(r.ReadSubtree(),mesh);
						r.Skip();
						break;
					case("TexVertices"):
						loadTexVertices(r.ReadSubtree(),mesh);
						r.Skip();
						break;										
					case("Faces"):
						loadFaces(r.ReadSubtree(),mesh);
						r.Skip();
						break;
					default:
						Console.Write("Skippin object3d node: ");
						info(r);
						r.Skip();
						break;
						
					}
				}
			r.Close();	
			
			// The display list is built only after all child sections have filled vertices,
			// texture coordinates and faces.
			mesh.MakeDisplayList();
			
			scene.Meshes.Add(mesh);
		}


		
		private Matrix loadMatrix(XmlReader r)
		{
			Matrix m = new Matrix();
			r.MoveToContent();
			Debug.Assert(r.Name == "Matrix");
			
			r.Read();
			// Rows are numbered from 1 in the file, so row="1" fills index 0. Attributes are
			// handled in file order, so row must precede x, y and z on each Row.
			int rowindex=-1;
			while(!endTag(r,"Matrix"))
				{
				switch(r.Name)
					{
					case("Row"):
						while(r.MoveToNextAttribute())
							{
							switch(r.Name)
								{
								case("row"):
									rowindex= int.Parse(r.Value)-1;
									break;
								case("x"):
									m[rowindex,0] = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;						
								case("y"):
									m[rowindex,1] = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;						
								case("z"):
									m[rowindex,2] = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;						
								default:
									Console.Write("Ignoring Matrix Junk: ");
									info(r);
									break;	
								}
							}
						r.Skip();
						break;
					default:
						Console.Write("Skippin matrix node: ");
						info(r);
						r.Skip();
						break;
					}
				}
				
				
				
				
				r.Close();
				// Values were stored by row as read, so the transpose turns the file's rows into
				// columns.
				m.Transpose();
			return m;
		}
		
		/// <summary>
		/// Reads x, y and z from the current element's attributes; missing ones keep the new
		/// vector's values, and nx, ny, nz, id and anim are ignored. The reader is left on an
		/// attribute, and a later Read moves on to the element's first child.
		/// </summary>
		public Vec3 LoadVec3(XmlReader r)
			{
			Vec3 v = new Vec3();
			
			while(r.MoveToNextAttribute())
				{
				switch(r.Name)
					{
					case("x"):
						v.X = float.Parse(r.Value, CultureInfo.InvariantCulture);
						break;
					case("y"):
						v.Y = float.Parse(r.Value, CultureInfo.InvariantCulture);
						break;
					case("z"):
						v.Z = float.Parse(r.Value, CultureInfo.InvariantCulture);
						break;
					case("nx"):
						break;
					case("ny"):
						break;
					case("nz"):
						break;
					case("id"):
						break;
					case("anim"):
						break;
					default:
						Console.Write("Skippin Vec3 Attribute: ");
						info(r);
						break;			
					
					}
				}
			return v;
			}
			
		/// <summary>
		/// Works like LoadVec3, but w is stored negated, the same way loadRotationAnim stores keyed
		/// rotations.
		/// </summary>
		public Quaternion LoadQuaternion(XmlReader r)
			{
			Quaternion q = new Quaternion();
			
			while(r.MoveToNextAttribute())
				{
				switch(r.Name)
					{
					case("anim"):
						break;
					case("w"):
						q.W = -float.Parse(r.Value, CultureInfo.InvariantCulture);
						break;
					case("x"):
						q.X = float.Parse(r.Value, CultureInfo.InvariantCulture);
						break;
					case("y"):
						q.Y = float.Parse(r.Value, CultureInfo.InvariantCulture);
						break;
					case("z"):
						q.Z = float.Parse(r.Value, CultureInfo.InvariantCulture);
						break;	
					default:
						Console.Write("Skippin Quat Attribute: ");
						info(r);
						break;			
					
					}
				}
			return q;
			}

		
		/// <summary>
		/// The static value from LoadVec3 is thrown away; only an anim attribute decides whether
		/// Anim children become keyframes. Otherwise a zero position at time 0 is added.
		/// </summary>
		private void loadPosition(XmlReader r, Talnetec.Core.Mesh.Mesh mesh)
		{	
			r.MoveToContent();
			Debug.Assert(r.Name == "Position");
			LoadVec3(r);
			bool hasAnimation = false;
			if(r.MoveToAttribute("anim"))
				{
					hasAnimation = true;

				}
			if(hasAnimation)
				{
				r.Read();
				while(!endTag(r,"Position"))
					{
					switch(r.Name)
						{
						case("Anim"):
							loadPositionAnim(r.ReadSubtree(),mesh.Animation,ChannelType.ct_POSITION);
							hasAnimation = true;
							r.Skip();
							break;						
						default:
							Console.Write("Skippin Position node: ");
							info(r);
							r.Skip();
							break;
						}
					}
				}
			else if(!hasAnimation)
				{
				mesh.Animation.AddPosition( 0,new Vec3());
				}
			r.Close();
		}
		
		
		/// <summary>
		/// Targets are matched to cameras by name through cameraTargetsLook, so loadCameras must
		/// have run first.
		/// </summary>
		private Dictionary<string, List<Vec3>> loadTargets(XmlReader r)
		{
			Dictionary<string, List<Vec3>> lookAtPositions = new Dictionary<string, List<Vec3>>();
			r.MoveToContent();
    		Debug.Assert(r.Name == "Targets");
    		
    		r.Read();
    		while(!endTag(r,"Targets"))
    			{
    			switch(r.Name)
    				{
    				case("Target"):
    					// The name attribute picks which cameras receive this target's look-at
    					// data.
    					string name="";
    					while(r.MoveToNextAttribute())
    						{
    						switch(r.Name)
    							{
    							case("name"):
    								name = r.Value;
    								break;
    							default:
    								Console.Write("Skippin Target attribute: ");
									info(r);
    								break;
    							}
    						}
    						
						Debug.Assert(name != "", "geen lege target naam vuile turk!!!one1cos(0)");
						r.Read();
						while(!endTag(r, "Target"))
							{
							switch(r.Name)
								{
								case("Matrix"):
									
									Matrix matrix;
									matrix = (loadMatrix(r.ReadSubtree()) * AxisConvertMatrix);
									r.Skip();
									break;
								case("Position"):
									// For each camera aimed at this target, an Anim child becomes
									// look-at keys converted by the axis matrix. Without one, this
									// static position is added as a single look-at key at time 0.
									Vec3 pos = LoadVec3(r);
									bool hasAnimation = false;
									r.Read();
									foreach(var c in cameraTargetsLook.Keys)
										{
										if(cameraTargetsLook[c] == name)
											{
											switch(r.Name)
												{
												case("Anim"):
													loadPositionAnim(r.ReadSubtree(),c.Path,ChannelType.ct_LOOKAT,AxisConvertMatrix);
													hasAnimation = true;
													r.Skip();
													break;						
												default:
													Console.Write("Skippin target position node: ");
													info(r);
													r.Skip();
													break;
												}
												if(!hasAnimation)
												{
												c.Path.AddLookat( 0,pos);
												}
											}
										}
									r.Skip();
									break;
								case("Rotation"):
									r.Skip();
									break;
								case("Scale"):
									r.Skip();
									break;
								default:
									Console.Write("Skippin Target node: ");
									info(r);
									r.Skip();
									break;
								}
							}
						break;

					default:
						Console.Write("Skippin Targets node: ");
						info(r);
						break;
    				}
    			r.Skip();
    			}
			return lookAtPositions;
		}
		
		
		/// <summary>
		/// Uses a newly constructed Matrix as the transform for keys that need no conversion.
		/// </summary>
		private void loadPositionAnim(XmlReader r, Keyframer k, ChannelType target)
			{
			Matrix mat = new Matrix();
			loadPositionAnim(r,k,target,mat);
			}
			
		/// <summary>
		/// Expects Anim, then Position_XYZ, as the first nested elements, and turns each Key into a
		/// keyframe on the channel chosen by target.
		/// </summary>
		private void loadPositionAnim(XmlReader r, Keyframer k, ChannelType target, Matrix matrix)
		{
			
			r.MoveToContent();
			Debug.Assert(r.Name == "Anim", "wel anim voor position doen tering hoer! "+ r.Name);
			r.Read();
			Debug.Assert(r.Name == "Position_XYZ", "wel position doen tering hoer! "+ r.Name);

			r.Read();
			while(!endTag(r,"Position_XYZ"))
    		{
    		
    		switch(r.Name)
				{
				case("Key"):
					float time = 0;
					Vec3 pos = new Vec3();
    				while(r.MoveToNextAttribute())
						{
						switch(r.Name)
							{
							case("time"):
								string t = r.Value;
								// The last character of time is cut off before parsing. For
								// example, 50 followed by one trailing character parses as 50,
								// giving a key at 50 / 25 = 2.0 seconds.
								time = float.Parse(t.Substring(0,t.Length-1), CultureInfo.InvariantCulture);
								break;
							case("x"):
								pos.X = float.Parse(r.Value, CultureInfo.InvariantCulture);
								break;
							case("y"):
								pos.Y = float.Parse(r.Value, CultureInfo.InvariantCulture);
								break;
							case("z"):
								pos.Z = float.Parse(r.Value, CultureInfo.InvariantCulture);
								break;
							default:
								Console.Write("Skippin pos key Attribute: ");
								info(r);
								break;
							}
						}
					switch(target)
					{
					case(ChannelType.ct_POSITION):
						// Each key position is multiplied by the supplied matrix before it is
						// stored.
						k.AddPosition( time/fps, matrix * pos );
						break;
					case(ChannelType.ct_LOOKAT):
						k.AddLookat( time/fps, matrix * pos );
						break;
					default:
    					// Only the position and look-at channels are accepted here; any other
    					// throws.
    					throw new Error("invalid target: " + target);
    				}
    				r.Skip();
					break;
				default:
    					Console.Write("Skippin Positionxyz node: ");
						info(r);
						r.Skip();
						break;
    				
    			}
    		}	
    			r.Close();
    	}
		
		
		/// <summary>
		/// As with position, the static value is ignored; without an anim attribute, a unit scale
		/// at time 0 is added.
		/// </summary>
		private void loadScale(XmlReader r, Talnetec.Core.Mesh.Mesh m)
		{	
			r.MoveToContent();
			Debug.Assert(r.Name == "Scale");
			LoadVec3(r);
			bool hasAnimation = false;
			if(r.MoveToAttribute("anim"))
				{
					hasAnimation = true;

				}
			r.Read();
			if(hasAnimation)
				{
				while(!endTag(r,"Scale"))
					{
					switch(r.Name)
						{
						case("Anim"):
							loadScaleAnim(r.ReadSubtree(),m.Animation);
							hasAnimation = true;
							r.Skip();
							break;						
						default:
							Console.Write("Skippin scale node: ");
							info(r);
							r.Skip();
							break;
						}
					}
				}
			else
				{
				m.Animation.AddScale(0,new Vec3(1,1,1));
				}
			r.Close();
		}

		
		/// <summary>
		/// Reads the keys under Bezier_Scale; only time and x, y, z are used, and other attributes
		/// are logged.
		/// </summary>
		private void loadScaleAnim(XmlReader r, Keyframer k)
		{
			
			r.MoveToContent();
			Debug.Assert(r.Name == "Anim");
			r.Read();
			Debug.Assert(r.Name == "Bezier_Scale");

					
					
			r.Read();
			
			while(!endTag(r,"Bezier_Scale"))
    			{
    			switch(r.Name)
					{
					case("Key"):
						Vec3 tmpScale = new Vec3();
						float time=0;
    					while(r.MoveToNextAttribute())
							{
							switch(r.Name)
								{
								case("time"):
									string t = r.Value;
									time = float.Parse(t.Substring(0,t.Length-1), CultureInfo.InvariantCulture);
									break;
								case("x"):
									tmpScale.X = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								case("y"):
									tmpScale.Y = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								case("z"):
									tmpScale.Z = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								default:
									Console.Write("Skippin scale key Attribute: ");
									info(r);
									break;
								}
							}
						k.AddScale( time/fps, tmpScale );
    					r.Skip();
						break;
					default:
    					Console.Write("Skippin bezierscale node: ");
						info(r);
						r.Skip();
						break;
    				}
    			}	
    			r.Close();
    	}
		
		/// <summary>
		/// Without an anim attribute, a default Quaternion at time 0 is added; with one, the Quats
		/// keys are loaded.
		/// </summary>
		private void loadRotation(XmlReader r, Talnetec.Core.Mesh.Mesh mesh)
		{	
			r.MoveToContent();
			Debug.Assert(r.Name == "Rotation");
			LoadQuaternion(r);
			bool hasAnimation = false;
			if(r.MoveToAttribute("anim"))
				{
					hasAnimation = true;

				}
			r.Read();
			if(hasAnimation)
				{
				while(!endTag(r,"Rotation"))
					{
					switch(r.Name)
						{
						case("Anim"):
							loadRotationAnim(r.ReadSubtree(),mesh.Animation);
							hasAnimation = true;
							r.Skip();
							break;						
						default:
							Console.Write("Skippin rotation node: ");
							info(r);
							r.Skip();
							break;
						}
					}
				}
			else
				{
				mesh.Animation.AddRotation( 0,new Quaternion());
				}
			r.Close();
		}
		
		/// <summary>
		/// Time is parsed as in loadPositionAnim, and w is negated as in LoadQuaternion.
		/// </summary>
		private void loadRotationAnim(XmlReader r, Keyframer k)
		{
			
			r.MoveToContent();
			Debug.Assert(r.Name == "Anim");

			r.Read();
			Debug.Assert(r.Name == "Quats");


					
			r.Read();
			
			while(!endTag(r,"Quats"))
    			{
    			switch(r.Name)
					{
					case("Key"):
						float time=0;
						Quaternion q = new Quaternion();
    					while(r.MoveToNextAttribute())
							{
							switch(r.Name)
								{
								case("time"):
									string t = r.Value;
									time = float.Parse(t.Substring(0,t.Length-1), CultureInfo.InvariantCulture);
									break;
								case("w"):
									q.W = -float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								case("x"):
									q.X = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								case("y"):
									q.Y = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								case("z"):
									q.Z = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								default:
									Console.Write("Skippin rot key Attribute: ");
									info(r);
									break;
								}
							}
						k.AddRotation( time/fps, q);
    					r.Skip();
						break;
					default:
    					Console.Write("Skippin quat node: ");
						info(r);
						r.Skip();
						break;
    				}
    			}	
    			r.Close();
    	}
			
		
		/// <summary>
		/// Vertices are appended in file order, so list position n is what a face vertex id of n +
		/// 1 refers to.
		/// </summary>
		private void loadVertices(XmlReader r, Talnetec.Core.Mesh.Mesh mesh)
		{
			r.MoveToContent();
			Debug.Assert(r.Name == "Vertices");

			r.Read();
			while(!endTag(r,"Vertices"))
				{
				switch(r.Name)
					{
					case("Vec3"):
						Vec3 v = LoadVec3(r);
						mesh.Vertices.Add(v);
    					r.Skip();
						break;
					default:
						Console.Write("Skippin vertices node: ");
						info(r);
						r.Skip();
						break;
					}
				}
    			r.Close();
		}
	
		/// <summary>
		/// A TexVertices element without a channel attribute throws. The new list is inserted at
		/// the channel index, and this element's coordinates are added to that slot.
		/// </summary>
		private void loadTexVertices(XmlReader r, Talnetec.Core.Mesh.Mesh mesh)
		{
			r.MoveToContent();
			Debug.Assert(r.Name == "TexVertices");
			int channel = -1;
			if(r.MoveToAttribute("channel"))
				{
				channel = int.Parse(r.Value);
				}else
				{
				throw new Error("Error in Sax loader: TexVertices tag missing a channel attrib.");
				}
				mesh.Textures.Insert(channel,new List<TextureCoordinate>());
			r.Read();
			while(!endTag(r,"TexVertices"))
				{
				switch(r.Name)
					{
					case("TexVec3"):
						TextureCoordinate tc = new TextureCoordinate();
						while(r.MoveToNextAttribute())
							{
							switch(r.Name)
								{
								case("id"):
									break;
								case("w"):
									break;
								case("u"):
									tc.U = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								case("v"):
									// V is flipped, so a file value of 0.25 is stored as 1 - 0.25
									// = 0.75.
									tc.V = 1.0f- float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								default:
									Console.Write("Skippin texvertex Attribute: ");
									info(r);
									break;
								}
							}
						mesh.Textures[channel].Add(tc);
    					r.Skip();
						break;
					default:
						Console.Write("Skippin texvertex node: ");
						info(r);
						r.Skip();
						break;
					}
				}
    			r.Close();
		}
	
		

		
		private void loadFaces(XmlReader r, Talnetec.Core.Mesh.Mesh mesh)
		{
			r.MoveToContent();
			Debug.Assert(r.Name == "Faces");
			
			r.Read();
			while(!endTag(r,"Faces"))
				{
				switch(r.Name)
					{
					case("Face"):
						loadFace(r.ReadSubtree(),mesh);
						r.Skip();
						break;
					default:
						Console.Write("Skippin faces node: ");
						info(r);
						r.Skip();
						break;
					}
				}
    			r.Close();
		}
		
		/// <summary>
		/// The material is looked up by name in scene.Materials, so its Shader must already be
		/// loaded. Vertex ids are 1-based and stored minus one, so id 1 refers to the first vertex.
		/// </summary>
		private void loadFace(XmlReader r,Talnetec.Core.Mesh.Mesh mesh)
		{
			r.MoveToContent();
			Debug.Assert(r.Name == "Face");
			Face face = new Face();
int vertscount;
int texcount;
Vec3Index vec3index;
			while(r.MoveToNextAttribute())
				{
				switch(r.Name)
					{
					case("SmoothGroup"):
						break;
					case("material"):
						face.Material = scene.Materials[r.Value];
						break;
					default:
						Console.Write("Skippin face attribute: ");
						info(r);
						break;
					}
				}
			
			r.Read();
			while(!endTag(r,"Face"))
				{
				switch(r.Name)
					{
					case("VertIndices"):
						 // The loop reads before testing, so the first v fills face slot 0, the
						 // second slot 1, and so on.
						 vertscount =0;
						while(!endTag(r,"VertIndices"))
							{
							r.Read();
							if(r.Name=="v")
								{
								while(r.MoveToNextAttribute())
									{
									if(r.Name == "id")
										{
										vec3index = new Vec3Index();
										vec3index.Vec3 = int.Parse(r.Value)-1;
										face[vertscount] = vec3index;	
										}
									}									
								vertscount ++;
								}
							}
						r.Skip();
						break;
					case("TexVertIndices"):
						
					// Any attribute other than channel throws, and so does a missing channel.
					int channel=-1;
					while(r.MoveToNextAttribute())
						{
						if(r.Name=="channel")
							{
							channel = int.Parse(r.Value);
							}else
							{
							throw new Error("Error loading texcoord channel");
							}
						}
						
					if(channel == -1)
						{
						throw new Error("Error loading texcoord channel.");
						}
						
						// The n-th v adds its id minus one at index channel in the UV list of the
						// face's n-th slot, so VertIndices must come first.
						texcount=0;
						while(!endTag(r,"TexVertIndices"))
							{
							r.Read();
							if(r.Name=="v")
								{
								while(r.MoveToNextAttribute())
									{
									if(r.Name=="id")
										face[texcount].UV.Insert(channel,int.Parse(r.Value)-1);																							
									}
								texcount++;
								}

							}	
							r.Skip();	
						break;
					case("Normal"):
						r.Skip();
						break;
					default:
						Console.Write("Skippin face node: ");
						info(r);
						r.Skip();
						break;
					}
				}
				r.Close();
				mesh.Faces.Add(face);
		}
		
		private void loadCameras(XmlReader r)
		{
			r.MoveToContent();
			Debug.Assert(r.Name == "Cameras");
			r.Read();
			while(!endTag(r,"Cameras"))
				{
				switch(r.Name)
					{
					case("TargetCamera"):
						// The camera keeps this placeholder name unless a name attribute replaces
						// it; it is stored under that name at the end.
						Camera c = new Camera("untitled");
						while(r.MoveToNextAttribute())
							{
							switch(r.Name)
								{
								case("name"):
									c.Name = r.Value;
									break;
								case("nearClip"):
									c.ClipNear = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								case("farClip"):
									c.ClipFar = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								case("fov"):
									c.Fov = float.Parse(r.Value, CultureInfo.InvariantCulture);
									break;
								default:
									Console.Write("Skippin camera attribute: ");
									info(r);
									break;
								}
							}
			// Matrix must come before Position, because the position keys are transformed by the
			// matrix read here.
			Matrix matrix = null;
			r.Read();
			while(!endTag(r,"TargetCamera"))
				{
				switch(r.Name)
					{
					case("Matrix"):
						matrix = (loadMatrix(r.ReadSubtree()) * AxisConvertMatrix);
						r.Skip();
						break;
					case("Position"):
						Vec3 tmp1 = LoadVec3(r);
						
						// The static position uses only the axis conversion, while the keys use
						// the full camera matrix. Position must hold an Anim child.
						c.Position = AxisConvertMatrix * tmp1;
						r.Read();
						Debug.Assert(r.Name== "Anim","GODVERDOMME! "+r);
						loadPositionAnim(r.ReadSubtree(),c.Path,ChannelType.ct_POSITION,matrix);
						r.Skip();
						r.Skip();
						break;
					case("Roll"):
						// Roll is not read from the file; a roll of 0 is keyed at time 0 instead.
						c.Path.AddRoll( 0,0);
						r.Skip();
						break;
						
					case("Target"):
						while(r.MoveToNextAttribute())
							{
    						switch(r.Name)
    							{
    							case("name"):
    								// Recorded so that loadTargets can later add this target's
    								// look-at keys to the camera.
    								cameraTargetsLook[c] = r.Value;
    								break;
    							default:
    								Console.Write("Skippin taget attribute: ");
									info(r);
    								break;
    							}
    						}
						r.Skip();
						break;
					case("Scale"):
						r.Skip();
						break;
					default:
						Console.Write("Skippin target camera node: ");
						info(r);
						r.Skip();
						break;
					}
				}
				// After the loop, the reader is on the TargetCamera end tag; Skip moves past it
				// before the camera is stored.
				r.Skip();
				scene.Cameras[c.Name]=c;
						break;
					default:
						Console.Write("Skippin cameras node: ");
						info(r);
						r.Skip();
						break;
					}
				}

			
		}
		private void loadMaterials(XmlReader r)
		{
			r.MoveToContent();
			Debug.Assert(r.Name == "Materials");
			
			r.Read();
			while(!endTag(r,"Materials"))
				{
				switch(r.Name)
					{
					case("Shader"):
						loadShader(r.ReadSubtree());
						r.Skip();
						break;
					default:
						Console.Write("Skippin mat node: ");
						info(r);
						r.Skip();
						break;
					}
				}
			
		}
		
		/// <summary>
		/// Reads name and type, loads each texturemap file from DataDir into its slot, and
		/// registers the material by name. Slots other than diffuse and lightmap throw.
		/// </summary>
		private void loadShader(XmlReader r)
		{
			r.MoveToContent();
			Talnetec.Core.Material mat = new Talnetec.Core.Material();
			int type=-1;
			while(r.MoveToNextAttribute())
				{
				if(r.Name == "name")
					{
					mat.Name = r.Value;
					}else if( r .Name == "type" )
					{
					type = int.Parse(r.Value);
					}
				}
				
			Debug.Assert(type!=-1,"Shader type = "+type);
			r.Read();
			while( !endTag( r, "Shader" ) )
			{
				switch( r.Name )
				{
				case( "texturemap" ):
					string slot = "";
					string file = "";
					while( r.MoveToNextAttribute() )
					{
						if( r.Name == "slot" )
						{
							slot = r.Value;
						}
						else if( r.Name == "file" )
						{
							file = r.Value;
						}
					}
					Debug.Assert( file != "", "vuile homo! file = " + file );
					Debug.Assert( slot != "", "vuile homo! slut = " + slot );
					Texture tex = TextureManager.LoadTexture( DataDir + file );
					switch( slot )
					{
					case( "diffuse" ):
						mat.Diffuse = tex;
						break;
					case( "lightmap" ):
						mat.Lightmap = tex;
						break;
					default:
						throw new Error( "matering suxors : " + slot );
					}
					r.Skip();
					break;
				default:
					Console.Write("Skippin Shader node: ");
					r.Skip();
					info(r);
					break;
				}
			}
			// Faces find materials by this name, so it must match their material attribute.
			scene.Materials.Add(mat.Name,mat);
		}
}
}
