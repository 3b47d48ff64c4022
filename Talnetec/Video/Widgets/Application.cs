/*
 * Connects keyboard, mouse and window-resize events to a widget tree and draws that tree each
 * frame. The constructor sizes the root to the video and subscribes the handlers. The handlers
 * update shared mouse and key state objects and pass them to the root widget. RunIteration sets up
 * a 2D projection, collects the widgets and draws each visible one clipped by scissor. It then
 * restores the GL state it pushed.
 */
using Talnetec.Core.Math3d;

using System;
using System.Collections.Generic;

using Tao;
using Tao.OpenGl;

namespace Talnetec.Video.Widgets
{
    public class Application
    {
        Widget rootWidget;
        Video video;
        /// <summary>
        /// Updated in place by handleMouseMove and passed with every mouse event, so button events
        /// reuse the last known position.
        /// </summary>
        Vec2 mousePos = new Vec2();
        /// <summary>
        /// Button flags persist between events, except the two wheel flags, which are cleared after
        /// every button dispatch.
        /// </summary>
        MouseButtonState mouseButtonState = new MouseButtonState();

        KeyState keyState = new KeyState();

        public bool KeepRootMaximized = true;

        // reused in runIteration
        List<Widget> list = new List<Widget>();

        public Application(Widget root, Video video)
        {
            this.video = video;
            rootWidget = root;
            // The root is sized to the window at construction whether or not KeepRootMaximized is
            // set.
            root.Size = new Vec2(video.Width, video.Height);
            
            Keyboard.KeyDown += new Keyboard.KeyEventHandler(handleKeyDown);
            Mouse.MouseMovement += new Mouse.MouseMovementEventHandler(handleMouseMove);
            Mouse.MouseButtonDown += new Mouse.MouseButtonDownEventHandler(handleMouseButton);
            Mouse.MouseButtonUp += new Mouse.MouseButtonUpEventHandler(handleMouseButton);
            video.ResizeEvent += new Video.ResizeEventHandler(handleVideoResize);
            
            root.Walk();
        }

        void handleMouseMove(object sender, Mouse.MouseMovementEventArgs mma)
        {
            mousePos.X = mma.X;
            // Measures Y from the bottom edge: in a 600-pixel-high window, an event Y of 100
            // becomes 500.
            mousePos.Y = video.Height - mma.Y;
            
            rootWidget.OnMouseMove(mousePos, mouseButtonState);
        }
        
        void handleMouseButton(object sender, Mouse.MouseButtonEventArgs mba)
        {
            switch (mba.Button)
            {
                case Mouse.MouseButtons.Left:
                    mouseButtonState.Button1Down = !mba.Up;
                    break;
                case Mouse.MouseButtons.Middle:
                    mouseButtonState.Button2Down = !mba.Up;
                    break;
                case Mouse.MouseButtons.Right:
                    mouseButtonState.Button3Down = !mba.Up;
                    break;
                case Mouse.MouseButtons.WheelDown:
                    mouseButtonState.Button4Down = !mba.Up;
                    break;
                case Mouse.MouseButtons.WheelUp:
                    mouseButtonState.Button5Down = !mba.Up;
                    break;
                default:
                    // An unrecognized button throws before any widget is notified.
                    throw new Exception("unknown mouse button : " + mba.Button);
            }
            
            if (mba.Up)
            {
                rootWidget.OnMouseButtonUp(mousePos, mouseButtonState);
            }
            else
            {
                rootWidget.OnMouseButtonDown(mousePos, mouseButtonState);
            }

            // Wheel steps are one-shot: reset after dispatch so a scroll does not look held during
            // later moves or clicks.
            mouseButtonState.Button4Down = mouseButtonState.Button5Down = false;
        }
        
        void handleKeyDown(object sender, Keyboard.KeyEventArgs kea)
        {
            // A single KeyState object is overwritten on every event rather than created anew.
            keyState.Pressed = true;
            keyState.KeyValue = kea.KeyValue;
            keyState.Modifiers = kea.Modifiers;

            rootWidget.OnKey(keyState);
        }


        void handleKeyUp(object sender, Keyboard.KeyEventArgs kea)
        {
            keyState.Pressed = false;
            keyState.KeyValue = kea.KeyValue;
            
            rootWidget.OnKey(keyState);
        }
        
        void handleVideoResize(object sender, int width, int height)
        {
            // When KeepRootMaximized is false, the root keeps its size after a resize.
            if (KeepRootMaximized)
                rootWidget.Size = new Vec2(width, height);
        }

        public void RunIteration()
        {
#region renderloop
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            // Both matrices are pushed here and popped at the end, so the caller's projection and
            // modelview survive the frame.
            Gl.glPushMatrix();
            Gl.glLoadIdentity();
            // Maps left 0 and right Width+1 with bottom at Height and top at -1, so Y grows
            // downward in widget drawing space.
            Gl.glOrtho(0.0, video.Width + 1, video.Height, -1.0,-1.0, 1.0);
            
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPushMatrix();
            Gl.glLoadIdentity();

            // The list is reused each frame, so it must be cleared before Collect or last frame's
            // widgets would be drawn again.
            list.Clear();

            rootWidget.Collect(list);

            Gl.glEnable(Gl.GL_SCISSOR_TEST);
            // Clipping starts as the full window; each widget may narrow it through EnterViewport.
            Gl.glScissor(0, 0, video.Width, video.Height);

            foreach (Widget widget in list)
            {
                if (widget.Visible)
                {
                    widget.Update();
                    int[] oldscissor = new int[4];
                    // Saves the scissor box before EnterViewport changes it, so the box can be
                    // restored after rendering and one widget's clip never carries over to the
                    // next.
                    Gl.glGetIntegerv(Gl.GL_SCISSOR_BOX, oldscissor);
                                  
                    widget.EnterViewport();
                    Gl.glPushMatrix();
                    // Moves the origin to the widget's screen position, so Render draws in the
                    // widget's local coordinates.
                    Gl.glTranslatef(widget.ScreenPosition.X, widget.ScreenPosition.Y, 0);
                    
                    widget.Render();
                    
                    Gl.glPopMatrix();
                    Gl.glScissor(oldscissor[0], oldscissor[1], oldscissor[2], oldscissor[3]);
                }
            }
            

            Gl.glDisable(Gl.GL_SCISSOR_TEST);

            // Pops the projection and then the modelview, matching the two pushes made at the
            // start.
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPopMatrix();

            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPopMatrix();
#endregion           
        }

    }

}
