using System;
using System.Collections.Generic;

namespace Talnetec.Core.Collections
{
	/// <summary>
	/// Thrown when adding a node would introduce a cycle.
	/// </summary>
	public class DawgCyclicException : Exception
	{
		public DawgCyclicException(string msg): base(msg){
			
		}
	}
	
	public class DawgNode
	{
		/// <summary>
		/// Type of depth first search
		/// </summary>
		public enum DfsMode
		{
			/// <summary>
			/// Visit this node before processing the children
			/// </summary>
			Preorder,
			
			/// <summary>
			/// Visit this node after processing the children
			/// </summary>
			Postorder,
			
			/// <summary>
			/// Visit this node after processing the children, but add the node to the front
			/// of a linked list instead of the back. Meaning, this will result in an postorder
			/// listing on a reversed Dawg.
			/// </summary>
			ReversePostorder
		}
		
		private string name = "NoName";
		private List<DawgNode> children = new List<DawgNode>();
		private List<DawgNode> parents = new List<DawgNode>();
		private bool visited;
		
		public DawgNode ()
		{
		}

		public DawgNode(string name):this()
		{
			this.name = name;
		}
		
		public string Name{
			get{ return name;}
		}
		
		public bool Visited{
			get{ return visited;}
			set{ visited = value;}
		}
		
		public List<DawgNode> Children{
			get{ return children;}
		}
		
		public List<DawgNode> Parents{
			get{ return parents;}
		}
		
		
		/// <summary>
		/// Appends a child and also appends this as parent to the child. 
		/// A DawgCyclicException is thrown if the child introduces a cycle. 
		/// </summary>
		/// <param name="child">the child to add</param>
		/// <exception cref="DawgCyclicException"><paramref name="child"/> introduced a cycle</exception>
		public void AppendChild(DawgNode child){
			children.Add(child);
			child.Parents.Add(this);
			
			foreach (DawgNode c in children) {
				if (c.IsCyclic(this)){
					children.Remove(child);
					child.Parents.Remove(this);
					throw new DawgCyclicException( String.Format("Adding {0} as child to {1} formed a cycle.", child, this) );
				}
			}
		}
		
		/// <summary>
		/// Appends a parent and also appends this as child to the parent. 
		/// A DawgCyclicException is thrown if the parent introduces a cycle. 
		/// </summary>
		/// <param name="parent">parent to add</param>
		/// <exception cref="DawgCyclicException"><paramref name="parent"/> introduced a cycle</exception>
		public void AppendParent(DawgNode parent){
			parents.Add(parent);
			parent.Children.Add(this);
			
			foreach (DawgNode c in children) {
				if (c.IsCyclic(this)){
					parents.Remove(parent);
					parent.Children.Remove(this);
					throw new DawgCyclicException( String.Format("Adding {0} as parent to {1} formed a cycle.", parent, this) );
				}
			}
		}
		
		/// <summary>
		/// Returns boolean indicating wether there is a cycle in this graph, 
		/// starting from this node, and ending with <paramref name="node"/>.
		/// </summary>
		/// <param name="node">The node that would introduce the cycle</param>
		/// <returns>false if no cycle would be introduced by <paramref name="node"/>, otherwise true.</returns>
		public bool IsCyclic(DawgNode node){
			if (node.Equals(this))return true;
			foreach (DawgNode c in children) {
				if (c.IsCyclic(node))	return true;
			}
			return false;
		}
		
		/// <summary>
		/// Do a depth first search and add all encountered nodes to the list.
		/// </summary>
		/// <param name="list">List to visit all nodes in</param>
		/// <param name="mode">Depth First Search Mode</param>
		public void Dfs(List<DawgNode> list, DfsMode mode){
			Visited = true;
			if (mode == DfsMode.Preorder){list.Add(this);}
			foreach (DawgNode child in children) {
				if (!child.Visited)
				{
					child.Dfs(list, mode);
				}
			}
			if (mode == DfsMode.Postorder){list.Add(this);}
			if (mode == DfsMode.ReversePostorder){list.Insert(0, this);}
		}
		
		/// <summary>
		/// Resets the visited flag recursively
		/// </summary>
		public void ResetVisited(){
			Visited = false;
			foreach (var child in this.children) {
				child.ResetVisited();
			}
		}
		
		public override string ToString(){
			return string.Format("{0} <Name='{1}'>", base.ToString(), name);
		}
	}
}
