/*
 * Widgets for a GL-drawn interface: a draggable window made of a title label, a content frame and
 * a corner resizer; a Python console built on that window; a container that pans one child; and
 * style, mouse and key records. Each mouse handler first passes the event to the base Widget and
 * ignores it while hidden. The widget then keeps a dragging flag and the pointer position from
 * button-down, and on each move turns the pointer offset into a new Position (window, scroll
 * child) or a new parent Size (resizer). Layout happens in OnResize, and derived windows extend it
 * after calling the base.
 */
using System;
using System.Security.Permissions;
using Tao.OpenGl;
using Talnetec.Core.Math3d;
using System.Drawing;

namespace Talnetec.Video.Widgets
{
    public class Window : Widget
    {
        private TextLabel title = new TextLabel();
        private WindowFrame frame = new WindowFrame();
        /// <summary>
        /// Protected so subclasses can set its MinSize, as PythonWindow does.
        /// </summary>
        protected Widgets.Resizer resizer = new Resizer();
        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        public Widget Frame
        {
            get { return frame; }
        }

        /// <summary>
        /// Set when button 1 goes down on the title and cleared on its release; dragPos keeps the
        /// window-local point that was grabbed.
        /// </summary>
        private bool dragging = false;
        private Vec2 dragPos;

        public Window(Widget parent) : base(parent) {
            // The three parts go through base.AddChild because this class's AddChild sends widgets
            // into the frame. Their names are built from Name as it is at this moment.
            base.AddChild(title);
            title.Name = "WindowTitle"+Name;
            title.Text = "Window " + Name;
            title.Position = new Vec2(1, 1);
            title.Style.BackgroundColor = title.Style.BackgroundLight;
            title.Style.FontSize = 14;
            title.DrawBackground = true;

           base.AddChild(frame);
           // The frame's top is set once, here, from the title height before OnResize sets that
           // height to 20; OnResize only changes the frame's size.
           frame.Position = new Vec2(1, title.Size.Y + 1);
           frame.Name = "WindowFrame" + Name;
           frame.DrawBackground = true;
           this.DrawBorder = true;

            base.AddChild(resizer);

            Size = new Vec2(128, 40);
            // Called directly. When the object is a subclass, this runs the subclass override
            // before the subclass constructor body, so overrides must cope with their own fields
            // still being null.
            OnResize();
        }

        public override void OnMouseButtonDown(Vec2 pos, MouseButtonState state)
        {
            if (!Visible) return;

            base.OnMouseButtonDown(pos, state);

            // Only a press inside the title starts a move; title.ParentArea is tested against pos,
            // which is in the coordinates the title is placed in.
            if (state.Button1Down && title.ParentArea.Hit(pos))
            {
                dragPos = pos;
                dragging = true;
            }
        }

        public override void OnMouseButtonUp(Vec2 pos, MouseButtonState state)
        {
            if (!Visible) return;
            base.OnMouseButtonUp(pos, state);

            // Releasing button 1 ends the move and calls FadeOutStart; from then on Update takes
            // the border color from FadeOutColor.
            if (!state.Button1Down && dragging) {
                dragging = false;
                FadeOutStart();
            }
        }

        public override void OnMouseMove(Vec2 pos, MouseButtonState state)
        {
            if (!Visible) return;
            base.OnMouseMove(pos, state);

            if (dragging)
            {     
               if(parent != null) {     
                 Rect area = parent.LocalArea;
                 // The pointer is moved into the parent's coordinates and clamped to the parent's
                 // LocalArea, so the grabbed point cannot leave the parent, though the rest of the
                 // window can. Example: Position (100,50), dragPos (10,5), pointer at local (15,5)
                 // gives nPos (115,55) and a new Position of (105,50). Because the window follows
                 // the pointer, dragPos needs no update.
                 Vec2 nPos = pos + Position;
                 if (nPos.X < area.X1) nPos.X = area.X1;
                 if (nPos.X > area.X2) nPos.X = area.X2;

                 if (nPos.Y < area.Y1) nPos.Y = area.Y1;
                 if (nPos.Y > area.Y2) nPos.Y = area.Y2;

                 Position = nPos - dragPos;
               } else {
                 Position += pos - dragPos;
               }
            }
        }

        public override void Update()
        {
            if (!dragging)
            {
                // Runs every frame: the highlight border is shown only while the window is being
                // dragged.
                Style.BorderColor = FadeOutColor();
            }
            else
            {
                Style.BorderColor = Style.BorderColorLight;
            }
        }

        public override void OnResize()
        {
            // Example for 128x40 with the resizer at 20x20: the title becomes 126x20, the resizer
            // sits at (107,19), and a frame at (1,21) is sized 126x18, leaving a 1-pixel border.
            title.Size = new Vec2(Size.X - 2, 20);
            Vec2 offset = new Vec2(1, 1);
            frame.Size = Size - frame.Position - offset;
            resizer.Position = Size - resizer.Size - offset;
        }

        public override void AddChild(Widget widget)
        {
            // Content added from outside goes into the frame, below the title; RemoveChild mirrors
            // this.
            frame.AddChild(widget);
        }

        public override void RemoveChild(Widget widget)
        {
            frame.RemoveChild(widget);
        }
    }

    public class PythonWindow : Window
    {
        private PythonConsoleOutput output;
        private PythonConsole input;
        private MyStream stream;

        public Widget Input
        {
            get { return input; }
        }

        public PythonWindow(Widget parent, IronPython.Hosting.PythonEngine PyEngine) : base(parent) {
            // Both console widgets take Frame as their parent and are laid out by OnResize.
            input = new PythonConsole(PyEngine, Frame);
            input.TextEntered += new LineEdit.TextEnteredEventHandler(addTextToOutput);

            output = new PythonConsoleOutput(PyEngine, Frame);
            stream = new MyStream(output);
		    // The engine's standard output and input both go through the same stream, which wraps
		    // the output widget.
		    PyEngine.SetStandardOutput( stream );
		    PyEngine.SetStandardInput( stream );

            Title = "Python Console";

            // Set before Size so the resize limit holds from the first layout.
            resizer.MinSize = new Vec2(100, 100);
            Size = new Vec2(700, 500);
        }

        private void addTextToOutput(object sender, TextEnteredEventArgs args)
        {
            // Each line entered is echoed into the output with a ">>> " prefix.
            output.AddText(">>> "+args.Text);
        }

        public override void OnResize()
        {
            base.OnResize();

            // The null check is needed because the Window constructor calls OnResize before this
            // constructor has created output and input.
            if (output != null && input != null)
            {
                output.Position = new Vec2(5, 5);
                // Example with a 690x470 frame: the output is 680x420 at y 5, and the input is
                // 680x20 at y 440, leaving 10 pixels below it.
                output.Size = new Vec2(Frame.Size.X - 10, Frame.Size.Y - 50);

                input.Position = new Vec2(5, Frame.Size.Y - 30);
                input.Size  = new Vec2(Frame.Size.X - 10, 20);

               
            }
        }  
    }

    public class Resizer : Widget
    {
        private Vec2 dragPos;
        private bool dragging = false;
        public Vec2 MinSize;

        public Resizer()
        {
            Size = new Vec2(20, 20);
        }
        public Resizer(Widget parent) : base(parent) {
            Size = new Vec2(20, 20);
        }

        public override void OnResize()
        {
            // MinSize is overwritten with twice the resizer's own size whenever this runs; for
            // example 20x20 gives 40x40, and any value set earlier is replaced.
            MinSize = Size * 2;
        }

        public override void Render()
        {
            base.Render();

            // The corner at (Size.X, Size.Y) takes the highlight color while dragging, or
            // FadeOutColor otherwise. The other two vertices take BorderColorDark, so the triangle
            // covers the half of the square cut by the diagonal from (Size.X,0) to (0,Size.Y).
            if (dragging) Gl.glColor4fv(Style.BorderColorLight.Array());
            else Gl.glColor4fv(FadeOutColor().Array());

            Gl.glBegin(Gl.GL_TRIANGLES);
            Gl.glVertex2f(Size.X, Size.Y);
            Gl.glColor4fv(Style.BorderColorDark.Array());
            Gl.glVertex2f(Size.X, 0.0f);
            Gl.glVertex2f(0.0f, Size.Y);
            Gl.glEnd();
        }

        public override void OnMouseButtonDown(Vec2 pos, MouseButtonState state)
        {
            if (!Visible) return;

            base.OnMouseButtonDown(pos, state);

            if (state.Button1Down && LocalArea.Hit(pos))
            {
                dragPos = pos;
                dragging = true;
            }
        }

        public override void OnMouseButtonUp(Vec2 pos, MouseButtonState state)
        {
            if (!Visible) return;

            base.OnMouseButtonUp(pos, state);

            if (!state.Button1Down && dragging) {
                dragging = false;
                FadeOutStart();
            }
        }

        public override void OnMouseMove(Vec2 pos, MouseButtonState state)
        {
            if (!Visible) return;

            base.OnMouseMove(pos, state);

            if (dragging)
            {
                if (parent != null)
                {  
                  // New parent size = own size + own position + pointer offset. Example: a 20x20
                  // resizer at (107,19) in a 128x40 window, dragged by (10,5), gives 137x44. The
                  // resizer stays in the corner after each resize, so dragPos needs no update.
                  Vec2 nSize = new Vec2(Size); 
                  nSize += Position;
                  nSize += pos; 
                  nSize -= dragPos;

                  if (nSize.X < MinSize.X) nSize.X = MinSize.X;
                  if (nSize.Y < MinSize.Y) nSize.Y = MinSize.Y;

                  // The window may not reach past the size of its own parent: its size is cut to
                  // that parent's size minus the window's position.
                  if (parent.Parent != null)
                  {
                      if ((nSize.X + parent.Position.X) > parent.Parent.Size.X) nSize.X = parent.Parent.Size.X - parent.Position.X;
                      if ((nSize.Y + parent.Position.Y) > parent.Parent.Size.Y) nSize.Y = parent.Parent.Size.Y - parent.Position.Y;
                  }

                  // Only the parent's size changes; the resizer moves when the parent's OnResize
                  // places it.
                  parent.Size = nSize;
                }
            }
        }
    }

    public class ScrollWidget : Widget
    {
        private Vec2 dragPos;
        private bool dragging = false;
        private Widget frame;

        public ScrollWidget(Widget parent) : base(parent) {
            Size = new Vec2(100, 100);
        }

        public Widget Frame
        {
            get { return frame; }
            // Swapping in a new frame detaches the old one first. This is the only way to add a
            // child, because AddChild and RemoveChild below do nothing.
            set 
            {
                if (frame != null) {
                    base.RemoveChild(frame);
                }
                frame = value;
                base.AddChild(value);
            }
        }

        public override void OnMouseButtonDown(Vec2 pos, MouseButtonState state)
        {
            if (!Visible) return;
            base.OnMouseButtonDown(pos, state);

            // Panning uses button 2, unlike the button 1 drags of Window and Resizer.
            if (state.Button2Down && LocalArea.Hit(pos))
            {
                dragPos = pos;
                dragging = true;
            }
        }

        public override void OnMouseButtonUp(Vec2 pos, MouseButtonState state)
        {
            if (!Visible) return;

            base.OnMouseButtonUp(pos, state);

            if (!state.Button2Down && dragging)
            {
                dragging = false;
            }
        }

        public override void OnMouseMove(Vec2 pos, MouseButtonState state)
        {
            if (!Visible || frame == null) return;

            base.OnMouseMove(pos, state);

            if (dragging)
            {
               // Only the child moves, not this widget, so pos stays in unchanged coordinates.
               // dragPos is reset on each move so that each offset is applied once.
               frame.Position += (pos - dragPos);
               dragPos = pos;  
            }
        }

        public override void AddChild(Widget widget)
        {
        }

        public override void RemoveChild(Widget widget)
        {
        }

        public override void OnResize()
        {
            if (frame != null)
            {
                // The child is made the size of the visible area; panning only changes its
                // Position.
                frame.Size = Size;
            }
        }
    }

    public class BaseStyle
    {
        /// <summary>
        /// RGBA values handed to glColor4fv through Array(). Window.Update switches BorderColor
        /// between BorderColorLight and FadeOutColor.
        /// </summary>
        public Vec4 BackgroundLight = new Vec4(.4f, .4f, .5f, .8f);
        public Vec4 BackgroundDark = new Vec4(.2f, .2f, .3f, .8f);
        public Vec4 BackgroundColor = new Vec4(.2f, .2f, .3f, .8f);
        public Vec4 TextColor = new Vec4(.9f, .9f, .9f, 1f);

        public Vec4 BorderColorDark = new Vec4(.3f, .3f, .4f, 1f);
        public Vec4 BorderColorLight = new Vec4(.6f, .6f, .7f, 1f);
        public Vec4 BorderColor = new Vec4(.3f, .3f, .4f, 1f);

        public float FadeOutDuration = 300; // in msec
        public float FadeInDuration = 500; // in msec

        public string FontFamily = "Courier New";
        public float FontSize = 8;
        public Vec4 TextCursorColor = new Vec4(.9f, .9f, .9f, 1f);
        public int CursorBlinkInterval = 800;
        public Vec2 LabelSize = new Vec2(128, 20);
    }

    public class MouseButtonState
    {
        public override string ToString()
        {
            // Prints the five flags in order, for example "(True, False, False, False, False)"
            // while only button 1 is down.
            return "(" + Button1Down + ", " + Button2Down + ", " + Button3Down + ", " +
                Button4Down + ", " + Button5Down + ")";
        }
        public bool Button1Down = false;
        public bool Button2Down = false;
        public bool Button3Down = false;
        public bool Button4Down = false;
        public bool Button5Down = false;
    }

    public class KeyState
    {
        public int KeyValue;
        public Keyboard.KeyModifiers Modifiers;
        public bool Pressed;

        public char Key
        {
            // The int-to-char cast keeps only the low 16 bits of KeyValue.
            get { return (char)KeyValue; }
        }

        public bool Alt
        {
            // True whenever the Alt bit is set, whatever other modifiers are set with it; Control
            // and Shift work the same way.
            get { return (Modifiers & Keyboard.KeyModifiers.Alt) == Keyboard.KeyModifiers.Alt; }
        }

        public bool Control
        {
            get { return (Modifiers & Keyboard.KeyModifiers.Control) == Keyboard.KeyModifiers.Control; }
        }

        public bool Shift
        {
            get { return (Modifiers & Keyboard.KeyModifiers.Shift) == Keyboard.KeyModifiers.Shift; }
        }
    }

    /// <summary>
    /// A distinct type for the window's content area.
    /// </summary>
    public class WindowFrame : Widget
    {
    }

}
