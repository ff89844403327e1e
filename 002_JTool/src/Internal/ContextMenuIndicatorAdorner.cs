/*
 * Draws a small filled right triangle in one corner of the adorned control, over the control's own
 * rendering. Placement picks the corner and Size sets the length of both legs. Brush sets the
 * fill; when it is null, the control's Foreground is used, and then black.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace JTool.Internal {
    internal class ContextMenuIndicatorAdorner : Adorner {
        public Markups.IndicatorPlacement Placement {get;set;}
        public Brush? Brush { get; set; }
        public double Size { get; set; } = 10;

        public ContextMenuIndicatorAdorner(UIElement element, Markups.IndicatorPlacement placement) : base(element) {
            Placement = placement;
            // Leaving hit testing off lets clicks and right-clicks pass through the triangle to
            // the adorned element, so its context menu still opens.
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext c) {
            // The fallback brush comes from Control.Foreground, so any other element type draws
            // nothing.
            if (AdornedElement is not Control) return;
            var brush = Brush ?? (AdornedElement as Control)!.Foreground ?? Brushes.Black;
            // With BottomRight, an element 100 wide and 40 high, and Size 10, the points are
            // (100,30), (100,40) and (90,40), so the triangle fills the bottom-right corner; a
            // placement outside the four corners throws.
            var (p1, p2, p3) = CreateIndicatorPoints();

            var sg = new StreamGeometry();
            using (var ctx = sg.Open()) {
                ctx.BeginFigure(p1, isFilled: true, isClosed: true);
                ctx.LineTo(p2, true, false);
                ctx.LineTo(p3, true, false);
            }
            // Freezing the geometry makes it read-only, so WPF does not have to track it for
            // changes after it is drawn.
            sg.Freeze();
            c.DrawGeometry(brush, null, sg);
        }
        (Point, Point, Point) CreateIndicatorPoints() => Placement switch {
            Markups.IndicatorPlacement.BottomRight => (
                new Point(ActualWidth, ActualHeight - Size),
                new Point(ActualWidth, ActualHeight),
                new Point(ActualWidth - Size, ActualHeight)
            ),
            Markups.IndicatorPlacement.TopRight => (
                new Point(ActualWidth, Size),
                new Point(ActualWidth, 0),
                new Point(ActualWidth - Size, 0)
            ),
            Markups.IndicatorPlacement.BottomLeft => (
                new Point(0, ActualHeight - Size),
                new Point(0, ActualHeight),
                new Point(Size, ActualHeight)
            ),
            Markups.IndicatorPlacement.TopLeft => (
                new Point(0, 0),
                new Point(Size, 0),
                new Point(0, Size)
            ),
            _ => throw new InvalidOperationException(),
        };
    }
}
