/*
 * Builds a scene tree in which each node has a Name, a Parent, Children and an owning Scene3d.
 * Operations recurse through Children depth-first: printing, name lookup, freeing and compiling
 * display lists, rendering, collecting lights and sorting. Sorting orders siblings by
 * DistanceToCamera, which returns 0 here.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics;

namespace Talnetec.Core.Mesh {
  public class SceneNode : IRenderable, IComparable {
    public String Name;
    public SceneNode Parent;
    public List<SceneNode> Children = new List<SceneNode>();
    public Scene3d Owner;

    protected int displayList = -1;
    
    public SceneNode() {
    }

    public void Walk(int depth) {
      // Prints one dot per level, so depth 2 puts ".." before the node's text.
      for(int i = 0; i < depth; i++) Console.Write(".");
      Console.WriteLine(this);
      foreach(SceneNode n in Children) n.Walk(depth + 1);
    }

    public SceneNode findNodeByName(string name) {
      // Checks this node, then each child subtree in order, and returns the first match or null.
      if(Name == name) {
	return this;
      } else {
	foreach(SceneNode node in Children) {
	  SceneNode found = node.findNodeByName(name);
	  if(found != null)
	    return found;
	}
	return null;
      }
    }

    public virtual void FreeGL() {
      // -1 marks a node with no display list; resetting it stops a second FreeGL from deleting the
      // list again.
      if(displayList != -1) {
        GL.DeleteLists(displayList, 1);
        displayList = -1;
      }

      foreach(SceneNode node in Children) node.FreeGL();
    }

    public virtual void CompileDisplayList() {
      foreach(SceneNode node in Children) node.CompileDisplayList();
    }

    public virtual void ExecuteDisplayList() {
      foreach(SceneNode node in Children) node.ExecuteDisplayList();
    }

    public virtual void Render() {
      foreach(SceneNode node in Children) node.Render();
    }

    public List<Light> GetAllLights() {
      List<Light> lights = new List<Light>();
      if(this is Light) lights.Add((Light)this);

      foreach(SceneNode node in Children) lights.AddRange(node.GetAllLights());

      return lights;
    }

    public virtual void Sort() {
      // CompareTo puts smaller distances first, so nearer siblings come first. List.Sort is
      // unstable, so nodes with equal distances may change order.
      Children.Sort();
      foreach(SceneNode node in Children) node.Sort();
    }

    public override string ToString() {
      return GetType() + " " + Name;
    }

    public virtual float DistanceToCamera() {
      return 0;
    }

    #region IComparable Members

    public virtual int CompareTo(object obj) {
      if(obj is SceneNode) {
        SceneNode node = (SceneNode)obj;
        float curDist = DistanceToCamera();
        float newDist = node.DistanceToCamera();
        if (curDist == newDist) return 0;
        if (curDist < newDist) return -1;
        return 1;
      } else {
        // Comparing with anything that is not a SceneNode throws.
        throw new Error("object is not a SceneNode");
      }
    }

    #endregion
  }
}
