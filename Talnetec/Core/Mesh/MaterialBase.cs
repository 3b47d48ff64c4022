/*
 * Base for materials that draw a renderable in one or more passes, wrapping each display-list call
 * in Bind and UnBind. The base Bind switches to line drawing for wireframe and disables culling
 * for two-sided materials. UnBind restores fill mode, a line width of 1 and culling.
 */
using Tao.OpenGl;

namespace Talnetec.Core.Mesh
{
	public abstract class MaterialBase : Talnetec.Core.Mesh.SceneNode {
        public bool Wireframe = false;
        public int WireSize = 1;
        public bool TwoSided = false;
        public bool Faceted = false;

        public int Passes = 1;

        protected virtual void Bind(int pass) {
            if (Wireframe) {
                Gl.glLineWidth(WireSize);
                Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
            }

            if (TwoSided) Gl.glDisable(Gl.GL_CULL_FACE);
        }

        protected virtual void UnBind(int pass) {

            if (Wireframe) {
                Gl.glLineWidth(1.0f);
                Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
            }

            // Culling is re-enabled no matter what its state was before Bind.
            if (TwoSided) Gl.glEnable(Gl.GL_CULL_FACE);
        }



        public virtual void Render(IRenderable obj)
        {        
            // With Passes = 2 the list runs twice, between Bind(0)/UnBind(0) and then
            // Bind(1)/UnBind(1); a value of 0 or less draws nothing.
            for (int i = 0; i < Passes; i++) {
                Bind(i);
                obj.ExecuteDisplayList();
                UnBind(i);
            }
        }
    }
}
