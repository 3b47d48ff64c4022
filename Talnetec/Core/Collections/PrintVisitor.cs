/*
 * Walks a node graph depth first from a given node, writing each node's name to debug output on
 * entry, before each unvisited child, and on exit.
 */
using System.Diagnostics;

namespace Talnetec.Core.Collections
{
	/// <summary>
	/// Visitor that visits DawgNodes in a preordering.
	/// </summary>
	public class PrintVisitor : IVisitor<DawgNode>
	{
		
		
		void walk(DawgNode node)
		{	
			node.Visited = true;
			Debug.WriteLine("Pre : " + node.Name);
			foreach( DawgNode child in node.Children){
				if ( !(child.Visited) ){
					Debug.WriteLine("In  : " + node.Name);
					walk(child);
				}
			}
			Debug.WriteLine("Post: " + node.Name);
		}
		
		public void Visit(DawgNode node)
		{
			node.ResetVisited();
			walk(node);
			Debug.WriteLine("");
		}
	}
}
