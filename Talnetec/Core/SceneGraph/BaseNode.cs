/*
 * Base node of a scene tree: each node holds a name, a parent link and an ordered list of
 * children, and most operations recurse depth first through the children. The base display-list,
 * render and distance methods only forward to the children or return 0, for subclasses to
 * override. CompareTo orders nodes by distance to the camera, farthest first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Talnetec.Core;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core.SceneGraph
{
	public class BaseNode : IRenderable, IComparable
    {
    	private TraceSource console = Logger.get("BaseNode");
		
		public string Name;
		public List<BaseNode> Children = new List<BaseNode>();
		public BaseNode Parent;
		
		/// <summary>
		/// -1 means no GL display list is held; FreeGL deletes a held list and resets this field.
		/// </summary>
		protected int displayList = -1;
		
    	#region Methods
		/// <summary>
		/// Writes depth dots to standard output and the node text to the trace source, then
		/// recurses with depth + 1.
		/// </summary>
		public void Walk(int depth) {
			for(int i =0; i<depth; i++) {
				Console.Write(".");
			}
			console.TraceInformation(this.ToString());
			foreach(BaseNode n in Children) {
				n.Walk(depth+1);
			}
		}
		
		/// <summary>
		/// Pre-order search: returns this node, or the first match in the earliest child subtree,
		/// or null when nothing matches.
		/// </summary>
		public BaseNode findNodeByName(string name) {
			if(this.Name == name) {
				return this;
			}
			foreach(BaseNode n in Children) {
				 BaseNode t = n.findNodeByName(name);
				 if(t != null) {
				 	return t;
				 }
			}
			return null;
		}

		public virtual void FreeGL()
		{
			if(displayList != -1)
			{
				GL.DeleteLists(displayList,1);
                displayList = -1;
			}
			foreach (BaseNode child in Children)
			{
				child.FreeGL();
			}
		}
		
		public virtual void CompileDisplayList()
		{
			foreach (BaseNode child in Children)
			{
				child.CompileDisplayList();
			}
		}
		
		public virtual void ExecuteDisplayList()
		{
			foreach (BaseNode child in Children)
			{
				child.ExecuteDisplayList();
			}
		}
		
		public virtual void Render() {
			foreach (BaseNode child in Children)
			{
				child.Render();
			}
		}
		
		/// <summary>
		/// Collects nodes of type T in pre-order, starting with this node.
		/// </summary>
		public List<T> FindAll<T>() where T : BaseNode
		{
			List<T> result = new List<T>();

			// Add this scene node if the type is correct
			if (this is T)
				result.Add(this as T);

			// Search all children recursively for
			// scene nodes of the given type
			foreach (BaseNode sceneNode in Children)
				result.AddRange(sceneNode.FindAll<T>());

			return result;
		}
		
		public virtual void Sort() 
		{
		}
		
		#endregion
		#region IComparable
		
		public override string ToString ()
		{
			return this.GetType() + " " + Name;
		}
		
		public virtual float DistanceToCamera() {
			return 0;
		}
		
		/// <summary>
		/// Returns -1 when this node is farther away, so sorting with this method puts farther
		/// nodes before nearer ones. Throws Error when the argument is not a BaseNode.
		/// </summary>
		public virtual int CompareTo (object obj)
		{
			if(obj is BaseNode) {
				BaseNode baseNode = (BaseNode)obj;
				
				float dist1 = this.DistanceToCamera();
				float dist2 = baseNode.DistanceToCamera();
				if (dist1 == dist2) {
					return 0;
				} else if (dist1 > dist2) {
					return -1;
				} else {
					return 1;
				}
			} else
				throw new Error("object is not a SceneNode");
		}
		
		#endregion
    }
}
