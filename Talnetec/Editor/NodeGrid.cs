/*
 * Implements a Windows Forms control that draws a row-lined grid of workspace cells and lets the
 * user select and move them with the mouse. It also moves a one-row keyboard cursor with W/A/S/D.
 * Pixel and grid coordinates are converted through cellSize, and every cell test, selection query
 * and drag check works in grid units. All of these walk Workspace.GridCells in list order. Mouse
 * down selects a cell and sets the drag anchor, mouse move shifts the selected cells by the grid
 * delta from that anchor, and mouse up ends the drag. Every change is shown through Invalidate and
 * a full repaint.
 */
namespace Talnetec.Editor {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Runtime.CompilerServices;

    public class NodeGrid : UserControl {
        public class SelectedEventArgs : EventArgs {
            public GridCell Cell;
            public SelectedEventArgs(GridCell cell) { Cell = cell; }
        }
        public delegate void SelectedDelegate(SelectedEventArgs args);

        [Description("Show grid coordinates."), Editable, Category("Basic")]
        public Boolean GridCoords {
            get { return showCoords; }
            set { showCoords = value; Invalidate(); }
        }
        [Category("Basic"), Description("Size of the grid, in grid coords."), Editable]
        public Size GridSize {
            get { return gridSize; }
            set {
                gridSize = value;
                Size = new Size(cellSize.Width * gridSize.Width, cellSize.Height * gridSize.Height);
                Invalidate();
            }
        }
        [Editable, Category("Basic"), Description("Gridline color.")]
        public Color GridLineColor {
            get { return gridLinesPen.Color; }
            set { gridLinesPen.Color = value; Invalidate(); }
        }
        [Editable, Description("Sets the grid size."), Category("Basic")]
        public Size CellSize {
            get { return cellSize;  }
            set {
                // Takes the absolute value and clamps it to at least 1, so (-5, 0) becomes (5, 1);
                // this keeps toGrid from dividing by zero.
                cellSize.Height = Math.Max(Math.Abs(value.Height), 1);
                cellSize.Width = Math.Max(Math.Abs(value.Width), 1);
                Invalidate();
            }
        }
        [Category("Basic"), Editable]
        public override Color BackColor {
            get { return base.BackColor; }
            set {  base.BackColor = value; }
        }

        [Category("Info"), Editable]
        public Rectangle VisibleCells {
            get {
                // Integer division drops a partly shown column or row, so one is added back: a 439
                // pixel width with 100 pixel cells gives 4 + 1 = 5 columns.
                return new Rectangle(0, 0, this.Width / cellSize.Width+1, this.Height / cellSize.Height+1);
            }
        }

        private Pen gridLinesPen  = new Pen(SystemColors.Control);
        private Pen cursorPen     = new Pen(Color.Red);
        private Size cellSize     = new Size(100, 20);
        private Size gridSize     = new Size(100,100);
        /// <summary>
        /// Only draws a red frame and moves with the keyboard; mouse down also moves it to the
        /// clicked cell, but it has no effect on selection.
        /// </summary>
        private CellCursor cursor = new CellCursor();

        private bool showCoords = false;

        public Workspace Workspace = new Workspace();

        /// <summary>
        /// True only between a left press on a cell and the left release; dragPos is the grid cell
        /// under the mouse when the drag last moved.
        /// </summary>
        Boolean dragging = false;
        Point dragPos = new Point(0, 0);

        private IContainer components = null;

        public NodeGrid() {
            InitializeComponent();
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // Runs after InitializeComponent, so the 439x178 designer size is replaced by the
            // grid's full pixel size.
            GridSize = new Size(100, 100);
        }
        [Category("Edith")]
        public event SelectedDelegate Selected;


        /// <summary>
        /// Integer division maps a pixel to the cell containing it, e.g. (250, 45) with 100x20
        /// cells gives (2, 2).
        /// </summary>
        Point toGrid(Point p) {
            return new Point(p.X / cellSize.Width, p.Y / cellSize.Height);
        }
        Point fromGrid(Point p) {
            return new Point(p.X * cellSize.Width, p.Y * cellSize.Height);
        }
        Rectangle fromGrid(Rectangle r) {
            return new Rectangle {
                 X = r.X * cellSize.Width,
                 Y = r.Y * cellSize.Height,
                 Width  = r.Width  * cellSize.Width,
                 Height = r.Height * cellSize.Height,
            };
        }

        GridCell getCellAt(int x, int y) { return getCellAt(new Point(x, y)); }
        /// <summary>
        /// Returns the first cell in list order whose grid Area contains the point, or null; with
        /// overlapping areas the earlier cell wins.
        /// </summary>
        GridCell getCellAt(Point p) {
            foreach (var cell in Workspace.GridCells) {
                Rectangle r = cell.Area;
                if (r.Contains(p))
                    return cell;
            }
            return null;
        }

        void deselectAll() {
            foreach (var cell in Workspace.GridCells) {
                cell.Selected = false;
            }
        }

        /// <summary>
        /// Clears every other selection before raising Selected, so handlers see only this cell
        /// selected.
        /// </summary>
        void selectOne(GridCell cell) {
            deselectAll();
            cell.Selected = true;
            if (Selected != null)
                Selected( new SelectedEventArgs(cell) );
        }

        /// <summary>
        /// Keeps the existing selection and still raises Selected for the added cell only.
        /// </summary>
        void selectOneAdd(GridCell cell) {
            cell.Selected = true;
            if (Selected != null)
                Selected(new SelectedEventArgs(cell));
        }
        
        GridCell[] selectedCells() {
            List<GridCell> ret = new List<GridCell>();
            foreach(var cell in Workspace.GridCells) {
                if (cell.Selected)
                    ret.Add(cell);
            }
            return ret.ToArray();
        }

        GridCell[] nonSelectedCells() {
            List<GridCell> ret = new List<GridCell>();
            foreach (var cell in Workspace.GridCells) {
                if (!cell.Selected)
                    ret.Add(cell);
            }
            return ret.ToArray();
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            e.Graphics.SetClip(e.ClipRectangle);

            // Only horizontal lines are drawn; columns are not marked off.
            for (Point p = new Point(0,0); p.Y < this.Height; p.Y += cellSize.Height) {
                e.Graphics.DrawLine(gridLinesPen, 0, p.Y, Width, p.Y);
            }

            Rectangle cellRect = new Rectangle();
            foreach (var cell in Workspace.GridCells) {
                // The test is in grid units against VisibleCells, so only cells in the top-left
                // visible range are painted.
                if (VisibleCells.IntersectsWith(cell.Area)) {
                    cellRect = fromGrid(cell.Area);
                    // Insetting by one pixel keeps the grid line along the cell's top edge
                    // visible.
                    cellRect.X+=1;
                    cellRect.Y+=1;
                    cellRect.Width -= 1;
                    cellRect.Height -= 1;
                    cell.Draw(e.Graphics, cellRect);
                }
            }

            var selCells = selectedCells();
            if (selCells.Length > 0) {
                // Starts the union from a real cell rather than an empty rectangle, so the box
                // does not stretch to the origin.
                Rectangle sel = selCells[0].Area;
                foreach (var cell in selCells) {
                    sel = Rectangle.Union(sel, cell.Area);
                }
                e.Graphics.DrawRectangle(Pens.Aqua, fromGrid(sel));
            }

            e.Graphics.DrawRectangle(cursorPen, fromGrid(cursor.Area));

            if (showCoords) {
                // Font height follows the row height, e.g. 20 / 3.5 ≈ 5.7 points.
                Font gridCoordFont = new Font("Arial", cellSize.Height / 3.5f);
                for (int x = VisibleCells.Left; x < VisibleCells.Right; x++) {
                    for (int y = VisibleCells.Top; y < VisibleCells.Bottom; y++) {
                        Point p = fromGrid(new Point(x, y));
                        p.Offset(2, 2);
                        e.Graphics.DrawString(String.Format("{0}, {1}", x, y), gridCoordFont, Brushes.Black, p);
                    }
                }
                gridCoordFont.Dispose();
            }
        }
        protected override void OnMouseClick(MouseEventArgs e) {
            base.OnMouseClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                // The keyboard cursor jumps to the clicked cell even when the click hits no cell.
                cursor.Position = toGrid(e.Location);
                var cell = getCellAt(toGrid(e.Location));
                if (cell != null) {
                    dragPos = toGrid(e.Location);
                    dragging = true;
                    Cursor = Cursors.Cross;

                    // Shift adds to the selection; otherwise the hit cell becomes the only
                    // selected one.
                    if ((ModifierKeys & Keys.Shift) != 0)
                        selectOneAdd(cell);
                    else
                        selectOne(cell);
                }
                else {
                    // Clicking empty space clears the selection, and no drag starts.
                    deselectAll();
                }
                Invalidate();
            }else if (e.Button == MouseButtons.Middle) {
                // The middle button only changes the mouse cursor; nothing else reacts to it.
                Cursor = Cursors.SizeAll;
                
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                dragging = false;
                Cursor = Cursors.Default;
            }
            else if (e.Button == MouseButtons.Middle) {
                Cursor = Cursors.Default;

            }
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(MouseEventArgs e) {
            if (dragging) {
                // Delta in whole cells from the anchor, e.g. anchor (2, 3) and mouse now in cell
                // (3, 3) gives (1, 0). Moves inside the same cell give (0, 0) and are ignored.
                Point pt = Point.Subtract(toGrid(e.Location), new Size(dragPos));
                var cells = selectedCells();
                if ( (pt.X != 0 || pt.Y != 0) && cells.Length > 0) {

                    Rectangle bounds = new Rectangle();
                    bool first = true;
                    foreach(var c in cells) {
                        Point p = Point.Add(c.Position, new Size(pt));
                        // Each selected cell is treated as one row high at its shifted position.
                        Rectangle r = new Rectangle(p.X, p.Y, c.Width, 1);
                        if(first) {
                            first = false;
                            bounds = r;
                        }else
                            bounds = Rectangle.Union(bounds, r);
                    }
                    // The move is all or nothing: the union of the shifted cells must lie inside
                    // VisibleCells. Because the union is one rectangle, any unselected cell within
                    // it blocks the move, even one lying in a gap between selected cells.
                    bool viewOK = VisibleCells.Contains(bounds);
                    bool collides = false;
                    foreach(var c in nonSelectedCells()) {
                        if (bounds.IntersectsWith(c.Area)) {
                            collides = true;
                            break;
                        }
                    }

                    bool didMove = false;
                    if (viewOK && !collides) {
                        foreach (var c in cells) {
                            c.Position.Offset(pt);
                            didMove = true;
                        }
                    }
                    // The anchor advances only after a move. After a blocked move the delta keeps
                    // counting from the old anchor, so the cells can jump by several cells once
                    // the path is clear.
                    if(didMove) {
                        Invalidate();
                        dragPos = toGrid(e.Location);
                    }
                }
            }
                
            base.OnMouseMove(e);
        }
        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            switch (e.KeyCode) {
                case Keys.W: { cursor.MoveUp(); }break;
                case Keys.S: { cursor.MoveDown(); } break;
                // Modifiers must equal Shift exactly, so Ctrl+Shift+A moves left instead of
                // shrinking.
                case Keys.A: { if (e.Modifiers == Keys.Shift)
                                    cursor.ResizeSmaller();
                                else
                                    cursor.MoveLeft();
                    } break;
                case Keys.D: {
                                if (e.Modifiers == Keys.Shift)
                                    cursor.ResizeBigger();
                                else 
                                    cursor.MoveRight();
                    } break;
            }
            // Repaints after every key, including keys that do nothing.
            Invalidate();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if (disposing) { gridLinesPen.Dispose(); cursorPen.Dispose(); }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // NodeGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "NodeGrid";
            this.Size = new System.Drawing.Size(439, 178);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// A one-row selection frame in grid units. Its left and top edges stop at zero, but it can
        /// grow or move right and down without limit.
        /// </summary>
        class CellCursor {
            public Point Position = new Point();
            public int Width     = 1;
            public Rectangle Area { get { return new Rectangle(Position, new Size(Width, 1)); } }

            public void ResizeBigger()  { Width++; }
            /// <summary>
            /// Width never drops below one cell.
            /// </summary>
            public void ResizeSmaller() { if (Width > 1) Width--; }
            public void MoveUp()        { if (Position.Y > 0) Position.Y-=1; }
            public void MoveDown()      { Position.Y += 1; }
            public void MoveLeft()      { if (Position.X > 0) Position.X -= 1; }
            public void MoveRight()     { Position.X += 1; }
        }
    }
}
