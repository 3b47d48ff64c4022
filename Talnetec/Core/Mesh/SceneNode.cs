/*
 * Represents a 3D scene as a tree of nodes. Most methods recurse depth-first over Children:
 * printing, name lookup, freeing, compiling, executing and rendering display lists, collecting
 * lights and sorting. Sort orders each level by DistanceToCamera through CompareTo. The base
 * distance is 0, so ordering only means something when a subclass overrides it.
 */
using System;
using System.Collections.Generic;

using Tao.OpenGl;

namespace Talnetec.Core.Mesh
{
    public class SceneNode : IRenderable, IComparable
    {
        public string Name;
        public SceneNode Parent;
        public List<SceneNode> Children;

        public Scene3d Owner;
        /// <summary>
        /// -1 means no GL display list is held; FreeGL deletes the list and resets this field to -1
        /// so a second call does nothing.
        /// </summary>
        protected int displayList = -1;

        public SceneNode()
        {
            Children = new List<SceneNode>();
        }

        /// <summary>
        /// Prints the subtree in pre-order with one dot per level of depth, so calling Walk(0) on
        /// the root gives the root no dots and its grandchildren two.
        /// </summary>
        public void Walk(int depth)
        {
            for (int i = 0; i < depth; i++)
                Console.Write(".");

            Console.WriteLine(this);
            foreach (SceneNode child in Children)
            {
                child.Walk(depth + 1);
            }
        }

        /// <summary>
        /// Searches pre-order and returns the first match, checking this node before its children
        /// and earlier children before later ones; returns null when no node matches.
        /// </summary>
        public SceneNode findNodeByName(String name)
        {
            if (Name == name)
                return this;

            foreach (SceneNode node in Children)
            {
                SceneNode ret = node.findNodeByName(name);
                if (ret != null)
                    return ret;
            }

            return null;
        }

        public virtual void FreeGL()
        {
            if (displayList != -1)
            {
                Gl.glDeleteLists(displayList, 1);
                displayList = -1;
            }

            foreach (SceneNode child in Children)
                child.FreeGL();
        }

        public virtual void CompileDisplayList()
        {
            foreach (SceneNode child in Children)
                child.CompileDisplayList();
        }

        public virtual void ExecuteDisplayList()
        {
            foreach (SceneNode child in Children)
                child.ExecuteDisplayList();
        }

        public virtual void Render()
        {
            foreach (SceneNode child in Children)
                child.Render();
        }

        /// <summary>
        /// Builds a new list at every level and appends each child's result, so lights come back in
        /// pre-order.
        /// </summary>
        public List<Light> GetAllLights()
        {
            List<Light> ret = new List<Light>();

            if (this is Light)
                ret.Add(this as Light);

            foreach (SceneNode child in Children)
                ret.AddRange(child.GetAllLights());

            return ret;
        }

        /// <summary>
        /// Orders each level ascending by distance, so nearer nodes come first, then repeats inside
        /// every child.
        /// </summary>
        virtual public void Sort()
        {
            Children.Sort();
            foreach (SceneNode child in Children)
                child.Sort();
        }

        public override string ToString()
        {
            return "" + this.GetType() + " " + Name;
        }

        /// <summary>
        /// With this base value of 0 every node compares equal, so Sort gives no particular order
        /// unless a subclass overrides this.
        /// </summary>
        virtual public float DistanceToCamera()
        {
            return 0;
        }


        virtual public int CompareTo(object obj)
        {
            if (obj is SceneNode)
            {
                SceneNode text = (obj as SceneNode);
                float distanceToCameraThis = DistanceToCamera();
                float distanceToCameraOther = text.DistanceToCamera();
                if (distanceToCameraThis == distanceToCameraOther)
                    return 0;
                else if (distanceToCameraThis < distanceToCameraOther)
                    return -1;
                else
                    return 1;
            }

            // Comparing against anything other than a SceneNode, including null, throws instead of
            // returning a result.
            throw new Error("object is not a SceneNode");
        }
    }
}
