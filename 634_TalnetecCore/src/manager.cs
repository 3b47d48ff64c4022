/*
 * Keeps a static, string-keyed registry of IManageable items for each closed generic type, so
 * ShaderManager shares its dictionaries with Manager<Shader>, while SceneManager and MeshManager
 * each get their own. Items added with Add get PreFork on the caller and wait in queue. One
 * background thread waits on queue, calls Load on them and moves them into data. AddInstant
 * instead runs PreFork, Load and PostJoin at once on the caller. StopWorker wakes and joins that
 * thread, then calls PostJoin on every stored item, and StartWorker must run before queued items
 * can load.
 */
using System.Collections.Generic;
using System.Threading;

using Talnetec.Core.Log;

namespace Talnetec.Core
{
	public class Manager<T> where T : IManageable
	{
		private static Logger console = Logger.GetLogger("texture manager");
		
		protected static Thread worker;
		private static bool workerRunning = false;
		protected static Dictionary<string, T> queue = new Dictionary<string, T>();
		protected static Dictionary<string, T> data = new Dictionary<string, T>();

		/// <summary>
		/// Looks in data first and then in queue, so an item added with Add is returned even before
		/// the worker has loaded it, and an unknown key throws. Like every method here that takes
		/// both locks, it takes queue before data, matching the worker's order.
		/// </summary>
		public static T Get(string index)
		{
			lock(queue) lock(data)
			{
				if (data.ContainsKey(index))
				{
					return data[index];
				}
				else if(queue.ContainsKey(index))
				{
					return queue[index];
				}
				else
				{
					throw new Error("manager: " + index + " bestaat helemaal niet.");
				}
			}
		}

		public static void Set(string index, T value)
		{
			lock(data)
			{
					data[index] = value; 
			}
		}
		
		/// <summary>
		/// Rejects a key that is still waiting in queue or already in data, so each key is loaded
		/// once; loading runs on the calling thread while both locks are held.
		/// </summary>
		public static void AddInstant(string index, T value)
		{
			lock(queue)
			{
				if (queue.ContainsKey(index))
				{
					throw new Error("instant in queue, please report this.");
				}

				lock(data)
				{
					if(!data.ContainsKey(index))
					{
						value.PreFork();
						value.Load();
						value.PostJoin();

					    data[index] = value;
					}
					else
					{
						throw new Error("manager: " + index + " is al geset.");
					}
				}
			}
		}

		public static void Add(string index, T value)
		{
			lock(queue)
			{
				lock(data)
				{
					if(!data.ContainsKey(index))
					{
						value.PreFork();
						queue[index] = value;
						console.WriteLine("pulsing " + index);
						Monitor.Pulse(queue);
					}
					else
					{
						throw new Error("manager: " + index + " is al geset.");
					}
				}
			}
		}

		/// <summary>
		/// Clearing the flag before the pulse lets the waiting worker leave its inner loop; it
		/// still loads whatever remains in queue before the outer loop ends.
		/// </summary>
		public static void StopWorker()
		{
			workerRunning = false;

			lock(queue)
			{
				Monitor.Pulse(queue);
			}
			
			worker.Join();

            foreach( string key in data.Keys )
            {
				data[key].PostJoin();
            }
		}
		
		public static void StartWorker()
		{
			workerRunning = true;

			worker = new Thread ( WorkerThread );
			worker.Name = "workerthread van telrilin "+Counter++;
			worker.Start();
		}
		
		/// <summary>
		/// Only used to number worker thread names; each StartWorker call increments it.
		/// </summary>
		public static int Counter = 0;
		
		/// <summary>
		/// Monitor.Wait releases queue so Add can enqueue and pulse. The whole batch is loaded
		/// while both locks are held, which blocks Get and ContainsKey until every Load returns.
		/// </summary>
		private static void WorkerThread()
		{
			while(workerRunning)
			{
				Monitor.Enter(queue);
				while(workerRunning && queue.Count == 0)
				{
					Monitor.Wait(queue);
				}

				lock(data)
				{
					foreach(string key in queue.Keys )
					{
						queue[key].Load();
						data[key] = queue[key];
					}
				}
				
				// van de queue maken we leeg
				queue.Clear();

				Monitor.Exit(queue);	
			}
		}

		public static bool ContainsKey(string key)
		{
			lock(queue)
			{
				lock(data)
				{
					// of we hem hebben opgeslagen of dat we hem nog aan het loaden zijn
					// is niet belangrijk voor de system call
					return data.ContainsKey(key) || queue.ContainsKey(key);
				}
			}
		}
	}
	
	public class ShaderManager : Manager<Shader>
	{
		private static Logger console = Logger.GetLogger("mesh");

		/// <summary>
		/// Returns the shader already in data under that name. Otherwise it builds one from files
		/// or source strings and registers it with AddInstant, which throws if the same name is
		/// still waiting in the queue.
		/// </summary>
		public static Shader LoadShader(string type, string name, string vert, string frag)
		{
			if (data.ContainsKey(name))
			{
				console.WriteLine("use: " + name);
				return Get(name);
			}
			else
			{
				Shader s = new Shader( name );
				
				switch (type)
				{
					case "file":
						loadFile(s, vert, frag);
						break;
					
					case "string":
						loadString(s, vert, frag);
						break;
						
					default:
						throw new Error("unknown type " + type);
				}
				s.Build();
				AddInstant(name, s);
				console.WriteLine("add: " + name);
				return s;
			}
		}
		
		public static Shader LoadShaderByString(string name, string vert, string frag)
		{
			return LoadShader("string", name, vert, frag);
		}
		
		public static Shader LoadShaderByFile(string name, string vert, string frag)
		{
			return LoadShader("file", name, vert, frag);
		}
		
		private static void loadFile(Shader s, string vert, string frag)
		{
			s.SetVertex( vert );
			s.SetFragment( frag );
		}
		
		private static void loadString(Shader s, string vert, string frag)
		{
			s.SetVertexByString( vert );
			s.SetFragmentByString( frag );
		}
	}
	
	public class SceneManager : Manager<Mesh.Scene3d> { }
	public class MeshManager : Manager<Mesh.Scene> { }
}
