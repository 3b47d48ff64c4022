/*
 * Stacks children along Y in order, recomputed on each add, and sizes itself to their summed
 * height and widest width.
 */
namespace Talnetec.Video.Widgets {
    public class VBox : Widget {
		public override void OnResize() {
			float xm = 0;
			float yc = 0;
			foreach( Widget w in children ) {
				w.Position.Y = yc;
				yc += w.Size.Y;
				if( w.Size.X > xm ) xm = w.Size.X;
			}
			Size.X = xm;
			Size.Y = yc;
		}

		public override void OnWidgetAdd( Widget widget ) {
			OnResize();
		}
	}
}
