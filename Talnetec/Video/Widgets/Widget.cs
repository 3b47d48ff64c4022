/*
 * Widget is the base node of a tree of UI elements, each with a position relative to its parent, a
 * size, visibility and focus flags, and a list of children. Screen positions come from summing
 * positions up the parent chain. Input events are passed down the tree, with the position shifted
 * into each child's local coordinates. Rendering draws an optional background quad and border in
 * local coordinates, and a timer blends two colors for a fade.
 */
using System;
using System.Collections.Generic;

using Tao.OpenGl;

using Talnetec.Video;
using Talnetec.Core.Math3d;
using Rect = Talnetec.Core.Math3d.Rect;
using Vec2 = Talnetec.Core.Math3d.Vec2;
using Vec4 = Talnetec.Core.Math3d.Vec4;

namespace Talnetec.Video.Widgets {

public class Widget {
	public Vec2 Position = new Vec2();
	public String Name;
	public float Zindex;

	public BaseStyle Style = new BaseStyle();

	private bool focused = false;

	private Vec2      size  = new Vec2();
	public  bool DrawBackground = false;
	public  bool DrawBorder = false;

	protected List<Widget> children = new List<Widget>();
	protected Widget parent = null;
	protected DateTime fadeOutStart = new DateTime(0);

	public Vec2 ScreenPosition {
		get {

			// Adds positions recursively up to the root: a widget at (5,5) inside a parent at
			// (10,20) under a root at (0,0) gives (15,25).
			Vec2 screen = Position;
			if (parent != null)
				screen += parent.ScreenPosition;

			return screen;
		}
	}

	public Vec2 ToScreen(Vec2 local) {
		return local + ScreenPosition;
	}

	public Vec2 FromScreen(Vec2 screen) {
		return screen - ScreenPosition;
	}

	public bool Focused {
	get { return focused; }
	}

	public Vec2 Size {
		set { size = value; OnResize(); }
		get { return size; }
	}

	public List<Widget> Children {
		get { return children; }
	}

	public Widget Parent {
		get { return parent; }
	}

	public Rect ParentArea {
		get { return new Rect(Position, Position + Size); }
	}

	public Rect LocalArea {
		get { return new Rect(0, 0, Size.X, Size.Y); }
	}

	public Rect ScreenArea {
		get { return new Rect(ScreenPosition, ScreenPosition + size); }
	}

	public Rect ScissorArea {
		get { if (parent != null)
		   return parent.ScissorArea - ScreenArea;
		else
		   return ScreenArea;
		}
	}

	private bool visible = false;

	public bool Visible {
		get {
			// The widget counts as visible only when its own flag and every ancestor's flag are
			// set.
			if(visible == false) return false;
			bool vis = visible;
			if (parent != null) {
				vis &= parent.Visible;
			}
			return vis;
		}
		set {
			// The setter pushes the value to every descendant, while Show and Hide change only
			// this widget's flag.
			visible = value;
			foreach (Widget w in children)
				w.Visible = value;
		}
	}

		private static int unnamedCounter = 0;

		public Widget() {
			// The static counter is shared by every widget, so default names differ by their
			// numeric suffix.
			Name = GetType().ToString() + unnamedCounter;
			unnamedCounter++;
		}

		/// <summary>
		/// The parent must be non-null; AddChild links both sides and fires OnWidgetAdd.
		/// </summary>
		public Widget(Widget parent) : this() {
			parent.AddChild(this);
		}

		public virtual void AddChild(Widget widget) {
			children.Add(widget);
			widget.parent = this;

			OnWidgetAdd(widget);
		}
	
		public virtual void RemoveChild(Widget widget) {
			// A widget that is not in the list is ignored.
			int index = children.IndexOf(widget);
			if (index != -1) {
				children.RemoveAt(index);
				widget.parent = null;
			}
		}

		public void Walk() {
			walk(0);
		}

		private void walk(int depth) {
			for (int i=0; i<depth; i++) Console.Write(".");
			Console.WriteLine(this);
			foreach (Widget w in children)
				w.walk(depth+1);
		}

		public void Collect(List<Widget> list) {
			// Children are visited in pre-order even when this widget is hidden, but they fail
			// Visible through the ancestor check.
			if (Visible) list.Add(this);
			foreach (Widget w in children)
				w.Collect(list);
		}

		public virtual void Render() {
			RenderBackground();
			RenderBorder();
		}

		public virtual void Update() { }
 

		public virtual void SetScissor() {
			Video video = Talnetec.Core.Core.Video;
			int x1 = (int)ScissorArea.UpperLeft.X;
			// glScissor measures Y from the bottom of the window, so the lower edge is flipped
			// against the video height; the box is then widened by one pixel on each side.
			int y1 = (int)(video.Height-ScissorArea.LowerLeft.Y);
			int x2 = (int)ScissorArea.Width;
			int y2 = (int)ScissorArea.Height;
			Gl.glScissor(x1-1, y1-1, x2+2, y2+2);
		}

		public virtual void EnterViewport() {
			SetScissor();
		}

		public override string ToString() {
			return Name + " Pos[" + Position
				+ "] size["+size + "]";
		}

		public virtual void OnResize()  { }

		public virtual void OnMouseMove(Vec2 pos, MouseButtonState state) { 
			// A hidden widget stops events for its whole subtree; pos is local, so each child
			// receives pos minus its own Position.
			if (!Visible) return;
			foreach (Widget w in children) {
				w.OnMouseMove( 
					pos - w.Position,
					state
				);
			}
		}

		public virtual void OnMouseButtonDown(Vec2 pos, MouseButtonState state) { 
			if (!Visible) return;
			// A press of button 1 inside this widget's local area focuses it.
			if (LocalArea.Hit(pos) && state.Button1Down) {
				SetFocus();
			}
			foreach (Widget w in children) {

				w.OnMouseButtonDown(
					pos - w.Position,
					state
				);

			}
		}

		public virtual void OnMouseButtonUp(Vec2 pos, MouseButtonState state) { 
			if (!Visible) return;
			foreach (Widget w in children) {

				w.OnMouseButtonUp(
					pos - w.Position,
					state
				);

			}		
		}
		public virtual void OnKey(KeyState state) { 
			if (!Visible) return;
			foreach (Widget w in children) {
				w.OnKey(state);
			}
		}

		public virtual void OnWidgetAdd(Widget widget) { }

		public virtual void RenderBackground() {
			if (!DrawBackground) return;
			Style.BackgroundColor.glColor();
			LocalArea.glDrawQuad();
		}

		public virtual void RenderBorder() {
			if (!DrawBorder) return;
			if (focused) {
				// A focused border is drawn in translucent red instead of the style color.
				Gl.glColor4f(1,0,0,0.3f);
			} else {
				Style.BorderColor.glColor();
			}
			LocalArea.glDrawLines();
		}

		public void Show() { visible = true; }

		public void Hide() { visible = false; }

		public void ShowAll() { Visible = true; }

		public void HideAll() { Visible = false; }

		/// <summary>
		/// Reads the value that includes the ancestors, then writes its negation to this widget and
		/// all descendants.
		/// </summary>
		public void ToggleVisible() { Visible = !Visible; }

		public void FadeOutStart() {
			fadeOutStart = DateTime.Now;
		}

		public Vec4 FadeOutColor() {
			return FadeOutColor(Style.BorderColorLight, Style.BorderColorDark);
		}
		
		public Vec4 FadeOutColor(Vec4 from, Vec4 to) {
			TimeSpan span = DateTime.Now - fadeOutStart;
			float con = (float)span.TotalMilliseconds;
	
			Vec4 c = to;

			if (IsFadingOut) {
				// step falls from 1 to 0 over FadeOutDuration milliseconds; with 1000 ms and 250
				// ms elapsed, step is 0.75, giving 75% from plus 25% to.
				float step = (Style.FadeOutDuration - con) / Style.FadeOutDuration;
				c = from * step + to * (1.0f - step);
			}

			return c;

		}

		public bool IsFadingOut {
			// fadeOutStart begins at DateTime(0), so no fade runs until FadeOutStart is called.
			get { return (DateTime.Now - fadeOutStart).TotalMilliseconds < Style.FadeOutDuration; }
		}

		protected void dummyHandler(Object sender, EventArgs args) { }

		public void ClearFocus() { 
			focused = false; 
			foreach (Widget w in children) {
				w.ClearFocus();
			}
		}

		public void SetFocus() { 
			// The call climbs to the root, which clears focus across the whole tree; then, as the
			// calls return, each widget on the path sets itself focused, so the ancestors stay
			// focused too.
			if (parent != null) {
				parent.SetFocus();
			} else {
				ClearFocus();
			}
			focused = true; 
		}
}
} // namespace
