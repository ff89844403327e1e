namespace System.Windows.Media;

public static class BrushExtension
{
    /// <summary>
    /// Creates a frozen checkerboard of two light greys, the usual picture of transparency.
    /// </summary>
    /// <param name="size">The side of one square in device-independent units.</param>
    public static DrawingBrush CreateTransparentBrush(double size = 8)
    {
        var dark = new GeometryGroup();
        dark.Children.Add(new RectangleGeometry(new Rect(0, 0, size, size)));
        dark.Children.Add(new RectangleGeometry(new Rect(size, size, size, size)));

        var tile = new DrawingGroup();
        tile.Children.Add(new GeometryDrawing(new SolidColorBrush(Color.FromRgb(0xEE, 0xEE, 0xEE)), null, new RectangleGeometry(new Rect(0, 0, size * 2, size * 2))));
        tile.Children.Add(new GeometryDrawing(new SolidColorBrush(Color.FromRgb(0xCC, 0xCC, 0xCC)), null, dark));

        var brush = new DrawingBrush(tile)
        {
            TileMode = TileMode.Tile,
            Viewport = new Rect(0, 0, size * 2, size * 2),
            ViewportUnits = BrushMappingMode.Absolute,
        };
        brush.Freeze();
        return brush;
    }
}
