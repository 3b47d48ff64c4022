/*
 * Holds the list of cells that NodeGrid draws, hit-tests and moves, along with a file name, and
 * can fill the list with a sample layout.
 */
namespace Talnetec.Editor {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;

    public class Workspace {
        public string Filename = "";
        public List<GridCell> GridCells = new List<GridCell>();

        public Workspace() {}

        /// <summary>
        /// Appends three sample cells at (0, 0), (0, 2) and (1, 6) without clearing the list first,
        /// so calling it twice duplicates them.
        /// </summary>
        public void MakeTestWorkspace1() {
            var cell1 = new GridCell(new Point(0, 0));
            var cell2 = new GridCell(new Point(0, 2));
            var cell3 = new GridCell(new Point(1, 6));

            cell2.Width = 1;
            cell3.Width = 5;

            cell1.Text = "Random";

            GridCells.Add(cell1);
            GridCells.Add(cell2);
            GridCells.Add(cell3);
        }

        public void UpdateToTime(float time) {
            
        }
    }
}
