/*
 * One block on the editor timeline, placed in grid units with a width in cells and always one row
 * high. Draw fills the screen rectangle it is given and centres the text, underlined when the cell
 * is selected.
 */
using System.Drawing;

namespace Talnetec.Editor
{
		public class GridCell
		{
			public Point Position = new Point(0,0);
			public int Width =2;
			public Brush BackgroundBrush = Brushes.Thistle;
			
			public string text = "New";
			public bool Selected = false;
			
			public GridCell(Point position)
			{
				Position = position;
			}
 			[Editable]
			public string Text {
				get{
					return text;
				}
				set{
					text = value;
				}
			}
			
			public Rectangle Area {
				get{
					return new Rectangle(Position,new Size(Width,1));
				}
			}
			
			public void Draw(Graphics g,RectangleF area)
			{
				g.FillRectangle(BackgroundBrush,area);
				StringFormat textFormat = new StringFormat(StringFormatFlags.NoWrap);
			    textFormat.LineAlignment = StringAlignment.Center;
			    textFormat.Alignment = StringAlignment.Center;
			    FontStyle styles = FontStyle.Regular;

			    if (Selected)
			    	styles = FontStyle.Underline;
			    	
			    // The font size scales with the row height: a 25-high row gives 25 / 2.5 = 10.
			    Font font = new Font("Arial", (area.Height / 2.5f), styles);
			    

				g.DrawString(text,font, Brushes.Black,area,textFormat);
				font.Dispose();
				textFormat.Dispose();
			}
		}
}
