/*
 * Places children side by side along X in order, recomputed on each add, and sizes itself to their
 * total width and tallest height.
 */
namespace Talnetec.Video.Widgets {
    public class HBox : Widget {
		public override void OnResize() {
			float xc = 0;
			float ym = 0;
			foreach( Widget w in children ) {
				w.Position.X = xc;
				xc += w.Size.X;
				if( w.Size.Y > ym ) ym = w.Size.Y;
			}
			Size.X = xc;
			Size.Y = ym;
		}

		public override void OnWidgetAdd( Widget widget ) {
			OnResize();
		}
	}
}
