/*
 * Lays out children in a table whose column and row tracks come from comma-separated strings such
 * as "auto, 100, 2*", and fills the cells row by row in child order. Measure sizes each fixed
 * track to its value and each auto or star track to its largest child, giving an empty star track
 * a size of 1. Arrange works the auto tracks out again from the children's DesiredSize and then
 * shares the leftover space among the star tracks by weight. Each pass parses the strings again
 * and uses one star track when a string is empty. Children beyond the cell count get a zero-size
 * rectangle.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JTool.Controls {
    public class SimpleGrid : Panel{
        public static readonly DependencyProperty ColumnDefinitionsProperty =
            DependencyProperty.Register(nameof(ColumnDefinitions), typeof(string), typeof(SimpleGrid),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty RowDefinitionsProperty =
            DependencyProperty.Register(nameof(RowDefinitions), typeof(string), typeof(SimpleGrid),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public string ColumnDefinitions {
            get { return (string)GetValue(ColumnDefinitionsProperty); }
            set { SetValue(ColumnDefinitionsProperty, value); }
        }

        public string RowDefinitions {
            get { return (string)GetValue(RowDefinitionsProperty); }
            set { SetValue(RowDefinitionsProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize) {
            var columns = ParseDefinitions(ColumnDefinitions);
            var rows = ParseDefinitions(RowDefinitions);
            if (columns.Length == 0) {
                columns = new[] { new GridLength(1, GridUnitType.Star) };
            }
            if (rows.Length == 0) {
                rows = new[] { new GridLength(1, GridUnitType.Star) };
            }
            var columnCount = columns.Length;
            var rowCount = rows.Length;
            // Only as many children as there are cells are placed; with 2 columns, 3 rows and 7
            // children, the seventh is left out of this loop.
            var cellCount = Math.Min(InternalChildren.Count, columnCount * rowCount);
            var columnSizes = new double[columnCount];
            var rowSizes = new double[rowCount];
            for (int i = 0; i < cellCount; i++) {
                // Row-major order: with 3 columns, child 4 goes to row 1, column 1.
                var row = i / columnCount;
                var column = i % columnCount;
                var child = InternalChildren[i];
                // A fixed track limits the child to its value; auto and star tracks pass infinity,
                // so DesiredSize is the child's natural size.
                child.Measure(new Size(columns[column].IsAbsolute ? columns[column].Value : double.PositiveInfinity,
                                       rows[row].IsAbsolute ? rows[row].Value : double.PositiveInfinity));
                // A fixed track reports its own value whatever the content is, while the other
                // tracks grow to their largest child.
                columnSizes[column] = columns[column].IsAbsolute ? columns[column].Value : Math.Max(columnSizes[column], child.DesiredSize.Width);
                rowSizes[row] = rows[row].IsAbsolute ? rows[row].Value : Math.Max(rowSizes[row], child.DesiredSize.Height);
            }
            NormalizeStarSizes(columns, columnSizes);
            NormalizeStarSizes(rows, rowSizes);
            // The desired size is the sum of the tracks, so it does not depend on availableSize.
            return new Size(columnSizes.Sum(), rowSizes.Sum());
        }

        protected override Size ArrangeOverride(Size finalSize) {
            var columns = ParseDefinitions(ColumnDefinitions);
            var rows = ParseDefinitions(RowDefinitions);
            if (columns.Length == 0) {
                columns = new[] { new GridLength(1, GridUnitType.Star) };
            }
            if (rows.Length == 0) {
                rows = new[] { new GridLength(1, GridUnitType.Star) };
            }
            var columnCount = columns.Length;
            var rowCount = rows.Length;
            var cellCount = Math.Min(InternalChildren.Count, columnCount * rowCount);
            var columnWidths = new double[columnCount];
            var rowHeights = new double[rowCount];
            // Fixed tracks start at their value and the others at 0; star tracks keep 0 until
            // DistributeStarSizes runs.
            for (int i = 0; i < columnCount; i++) {
                columnWidths[i] = columns[i].IsAbsolute ? columns[i].Value : 0;
            }
            for (int i = 0; i < rowCount; i++) {
                rowHeights[i] = rows[i].IsAbsolute ? rows[i].Value : 0;
            }
            for (int i = 0; i < cellCount; i++) {
                var row = i / columnCount;
                var column = i % columnCount;
                var child = InternalChildren[i];
                // Auto tracks take the largest DesiredSize from the last Measure; star tracks
                // ignore content at this point.
                if (columns[column].IsAuto) {
                    columnWidths[column] = Math.Max(columnWidths[column], child.DesiredSize.Width);
                }
                if (rows[row].IsAuto) {
                    rowHeights[row] = Math.Max(rowHeights[row], child.DesiredSize.Height);
                }
            }
            DistributeStarSizes(columns, finalSize.Width, columnWidths);
            DistributeStarSizes(rows, finalSize.Height, rowHeights);
            var x = new double[columnCount];
            var y = new double[rowCount];
            // Offsets are running sums: widths 50, 100, 30 give x = 0, 50, 150.
            for (int i = 1; i < columnCount; i++) {
                x[i] = x[i - 1] + columnWidths[i - 1];
            }
            for (int i = 1; i < rowCount; i++) {
                y[i] = y[i - 1] + rowHeights[i - 1];
            }
            for (int i = 0; i < cellCount; i++) {
                var row = i / columnCount;
                var column = i % columnCount;
                var rect = new Rect(x[column], y[row], columnWidths[column], rowHeights[row]);
                InternalChildren[i].Arrange(rect);
            }
            // Surplus children get an empty rectangle at the origin, so nothing they would draw
            // takes up space.
            for (int i = cellCount; i < InternalChildren.Count; i++) {
                InternalChildren[i].Arrange(new Rect(0, 0, 0, 0));
            }
            return finalSize;
        }

        /// <summary>
        /// Entries are split on commas, trimmed, and empty ones are dropped, so "auto,,2*" gives
        /// two tracks; a null, empty or whitespace string gives none.
        /// </summary>
        private static GridLength[] ParseDefinitions(string definition) {
            if (string.IsNullOrWhiteSpace(definition)) {
                return Array.Empty<GridLength>();
            }
            return definition.Split(',')
                .Select(p => p.Trim())
                .Where(p => p.Length > 0)
                .Select(ParseGridLength)
                .ToArray();
        }

        /// <summary>
        /// Matching of "auto" ignores case; "*" is one star, "2.5*" is 2.5 stars, and "120" is 120
        /// pixels, all read with the invariant culture.
        /// </summary>
        private static GridLength ParseGridLength(string input) {
            if (string.Equals(input, "auto", StringComparison.OrdinalIgnoreCase)) {
                return GridLength.Auto;
            }
            if (input.EndsWith('*')) {
                var numeric = input[..^1];
                if (string.IsNullOrWhiteSpace(numeric)) {
                    return new GridLength(1, GridUnitType.Star);
                }
                if (double.TryParse(numeric, NumberStyles.Float, CultureInfo.InvariantCulture, out var starValue)) {
                    return new GridLength(starValue, GridUnitType.Star);
                }
            }
            // Input that is not a number, such as "abc*" or "wide", falls through to one star.
            if (double.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out var value)) {
                return new GridLength(value, GridUnitType.Pixel);
            }
            return new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// Fixed and auto tracks keep their sizes and count against the space; the rest, never
        /// below 0, is split among star tracks by weight. With 300 available, fixed 100, auto 50
        /// and tracks 1* and 3*, the scale is 150 / 4 = 37.5, so the tracks get 37.5 and 112.5.
        /// </summary>
        private static void DistributeStarSizes(GridLength[] defs, double available, double[] sizes) {
            var fixedTotal = 0d;
            var starTotal = 0d;
            for (int i = 0; i < defs.Length; i++) {
                if (defs[i].IsAbsolute) {
                    fixedTotal += sizes[i];
                    continue;
                }
                if (defs[i].IsStar) {
                    starTotal += defs[i].Value;
                    continue;
                }
                // "Auto" is fixed once measured
                fixedTotal += sizes[i];
            }
            var starSpace = Math.Max(0, available - fixedTotal);
            // With no star tracks, or weights that sum to 0 or less, sizes stay as they are and
            // any spare space is unused.
            if (starTotal <= 0) {
                return;
            }
            var scale = starSpace / starTotal;
            for (int i = 0; i < defs.Length; i++) {
                if (defs[i].IsStar) {
                    sizes[i] = scale * defs[i].Value;
                }
            }
        }

        /// <summary>
        /// Keeps a star track with no measured content at 1 instead of 0 in the desired size.
        /// </summary>
        private static void NormalizeStarSizes(GridLength[] defs, double[] sizes) {
            for (int i = 0; i < defs.Length; i++) {
                if (defs[i].IsStar && sizes[i] == 0) {
                    sizes[i] = 1;
                }
            }
        }
    }
}
