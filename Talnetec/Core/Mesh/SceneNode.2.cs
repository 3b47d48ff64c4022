/*
 * Tree node for renderable scene objects. Each node holds a child list, a parent link, a name, an
 * owning scene and a display-list id. Setting Parent also adds the node to the new parent's
 * children. Render, CompileDisplayList and DistanceToCamera throw unless a subclass overrides
 * them. FreeGL recurses through the children, and ExecuteDisplayList calls the stored list id.
 */
using System.Collections.Generic;
using System;
using Talnetec.Core.Math3d;
using Tao.OpenGl;

namespace Talnetec.Core.Mesh
{
	public abstract class SceneNode : Talnetec.Core.Mesh.IRenderable 
	{
		protected List<Talnetec.Core.Mesh.SceneNode> children = new List<Talnetec.Core.Mesh.SceneNode>();
		protected SceneNode parent;
		protected uint displayList;
		protected string name;
		protected scene owner;

		public List<Talnetec.Core.Mesh.SceneNode> Children
		{
			get
			{
				return children;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public SceneNode Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
				// Only the new parent's list is updated here; an earlier parent's child list is
				// left unchanged.
				value.addChild(this);
			}
		}

		public scene Owner
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
			}
		}



		private void addChild(SceneNode node)
		{
			// The Contains check keeps each node in the list at most once, so assigning the same
			// parent again adds nothing.
			if(!children.Contains(node))
      		{
        		children.Add(node);
      		}
		}

		public void removeChild(SceneNode node)
		{
			if(children.Contains(node))
      		{
        		children.Remove(node);
      		}
		}

		#region IRenderable

		public virtual void Render()
		{
			throw new Exception("Not implemented render for type " + GetType().Name);
		}

		public virtual void CompileDisplayList()
		{
			throw new Exception("Not implemented CompileDisplayList for type " + GetType().Name);
		}

		public virtual void FreeGL() {
			// Frees the whole subtree depth-first, so overrides that skip this loop leave their
			// children's GL resources alone.
			foreach (SceneNode node in children) node.FreeGL();
		}
		
		public virtual void ExecuteDisplayList() { Gl.glCallList(displayList); }
		
		public virtual float DistanceToCamera()
		{
			throw new Exception("Not implemented DistanceToCamera for type " + GetType().Name);
		}
		#endregion
	}
}
