/*
 * Places children into a Rows by Columns table filled row by row, where each column is as wide as
 * its widest child and each row as tall as its tallest. The track sizes are clamped to the min and
 * max cell limits and then shrunk or grown to fit the space given. Measure runs two passes: an
 * unconstrained one whose results go into naturalSizes, then one at the final cell sizes. Arrange
 * builds the same track sizes from naturalSizes, so it depends on a Measure having run for the
 * current children. Children beyond the cell count are measured and arranged at zero size.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace JTool.Controls {
    public class TablePanel : Panel {
        private static readonly Type T = typeof(TablePanel);
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register(nameof(Rows), typeof(int), T,
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register(nameof(Columns), typeof(int), T,
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty MinCellWidthProperty =
            DependencyProperty.Register(nameof(MinCellWidth), typeof(double), T,
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty MaxCellWidthProperty =
            DependencyProperty.Register(nameof(MaxCellWidth), typeof(double), T,
                new FrameworkPropertyMetadata(double.PositiveInfinity, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty MinCellHeightProperty =
            DependencyProperty.Register(nameof(MinCellHeight), typeof(double), T,
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty MaxCellHeightProperty =
            DependencyProperty.Register(nameof(MaxCellHeight), typeof(double), T,
                new FrameworkPropertyMetadata(double.PositiveInfinity, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// The children's unconstrained desired sizes from Measure's first pass, which the second
        /// pass overwrites in DesiredSize.
        /// </summary>
        private Size[] naturalSizes = Array.Empty<Size>();

        public int Rows {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        public int Columns {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public double MinCellWidth {
            get { return (double)GetValue(MinCellWidthProperty); }
            set { SetValue(MinCellWidthProperty, value); }
        }

        public double MaxCellWidth {
            get { return (double)GetValue(MaxCellWidthProperty); }
            set { SetValue(MaxCellWidthProperty, value); }
        }

        public double MinCellHeight {
            get { return (double)GetValue(MinCellHeightProperty); }
            set { SetValue(MinCellHeightProperty, value); }
        }

        public double MaxCellHeight {
            get { return (double)GetValue(MaxCellHeightProperty); }
            set { SetValue(MaxCellHeightProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize) {
            // Values below 1 count as 1, so there is always at least one cell and the divisions by
            // columns stay valid.
            int rows = Math.Max(1, Rows);
            int columns = Math.Max(1, Columns);
            int childrenCount = InternalChildren.Count;
            int cellCount = rows * columns;
            for (int i = 0; i < childrenCount; i++) {
                UIElement child = InternalChildren[i];
                if (i < cellCount) {
                    // Infinite space makes DesiredSize the child's natural size; a surplus child
                    // is measured at zero.
                    child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                } else {
                    child.Measure(new Size(0, 0));
                }
            }
            double[] columnWidths = new double[columns];
            double[] rowHeights = new double[rows];
            // The array is rebuilt on every Measure and holds one entry per placed child, which is
            // the number Arrange reads.
            naturalSizes = new Size[Math.Min(childrenCount, cellCount)];
            for (int i = 0; i < Math.Min(childrenCount, cellCount); i++) {
                UIElement child = InternalChildren[i];
                // Row-major order: with 4 columns, child 6 sits in row 1, column 2.
                int r = i / columns;
                int c = i % columns;
                naturalSizes[i] = child.DesiredSize;
                columnWidths[c] = Math.Max(columnWidths[c], child.DesiredSize.Width);
                rowHeights[r] = Math.Max(rowHeights[r], child.DesiredSize.Height);
            }
            for (int c = 0; c < columns; c++) {
                // Math.Clamp throws ArgumentException when MinCellWidth is greater than
                // MaxCellWidth, and the same holds for the height limits.
                columnWidths[c] = Math.Clamp(columnWidths[c], MinCellWidth, MaxCellWidth);
            }
            for (int r = 0; r < rows; r++) {
                rowHeights[r] = Math.Clamp(rowHeights[r], MinCellHeight, MaxCellHeight);
            }
            // Only a bounded size is fitted; under infinite space the tracks keep their clamped
            // natural sizes.
            if (!double.IsInfinity(availableSize.Width)) {
                AdjustSizesToAvailable(columnWidths, availableSize.Width, MinCellWidth, MaxCellWidth);
            }
            if (!double.IsInfinity(availableSize.Height)) {
                AdjustSizesToAvailable(rowHeights, availableSize.Height, MinCellHeight, MaxCellHeight);
            }
            for (int i = 0; i < Math.Min(childrenCount, cellCount); i++) {
                UIElement child = InternalChildren[i];
                int r = i / columns;
                int c = i % columns;
                // The second pass gives each child its final cell size, so content such as
                // wrapping text can adjust; this overwrites DesiredSize but leaves naturalSizes
                // alone.
                child.Measure(new Size(columnWidths[c], rowHeights[r]));
            }
            double totalWidth = Sum(columnWidths);
            double totalHeight = Sum(rowHeights);
            // When space is bounded, the sum lands within 0.5 of it unless the min or max limits
            // stop the adjustment first.
            return new Size(totalWidth, totalHeight);
        }

        protected override Size ArrangeOverride(Size finalSize) {
            int rows = Math.Max(1, Rows);
            int columns = Math.Max(1, Columns);
            int childrenCount = InternalChildren.Count;
            int cellCount = rows * columns;
            double[] columnWidths = new double[columns];
            double[] rowHeights = new double[rows];
            // Arrange recomputes the track sizes from the natural sizes that Measure's first pass
            // kept and the same limits, so it matches what Measure produced for the same space.
            for (int i = 0; i < Math.Min(childrenCount, cellCount); i++) {
                int r = i / columns;
                int c = i % columns;
                columnWidths[c] = Math.Max(columnWidths[c], naturalSizes[i].Width);
                rowHeights[r] = Math.Max(rowHeights[r], naturalSizes[i].Height);
            }
            for (int c = 0; c < columns; c++) {
                columnWidths[c] = Math.Clamp(columnWidths[c], MinCellWidth, MaxCellWidth);
            }
            for (int r = 0; r < rows; r++) {
                rowHeights[r] = Math.Clamp(rowHeights[r], MinCellHeight, MaxCellHeight);
            }
            if (!double.IsInfinity(finalSize.Width)) {
                AdjustSizesToAvailable(columnWidths, finalSize.Width, MinCellWidth, MaxCellWidth);
            }
            if (!double.IsInfinity(finalSize.Height)) {
                AdjustSizesToAvailable(rowHeights, finalSize.Height, MinCellHeight, MaxCellHeight);
            }
            // Offsets are running sums: widths 80, 40, 60 give x = 0, 80, 120.
            double[] xCoords = new double[columns];
            for (int c = 1; c < columns; c++) {
                xCoords[c] = xCoords[c - 1] + columnWidths[c - 1];
            }
            double[] yCoords = new double[rows];
            for (int r = 1; r < rows; r++) {
                yCoords[r] = yCoords[r - 1] + rowHeights[r - 1];
            }
            for (int i = 0; i < childrenCount; i++) {
                UIElement child = InternalChildren[i];
                if (i < cellCount) {
                    int r = i / columns;
                    int c = i % columns;
                    Rect rect = new Rect(xCoords[c], yCoords[r], columnWidths[c], rowHeights[r]);
                    child.Arrange(rect);
                } else {
                    // Surplus children get an empty rectangle, so they take up no space.
                    child.Arrange(new Rect(0, 0, 0, 0));
                }
            }
            double totalWidth = Sum(columnWidths);
            double totalHeight = Sum(rowHeights);
            // This returns the tracks' total rather than finalSize, which can differ when the
            // limits stop the fit.
            return new Size(totalWidth, totalHeight);
        }

        private static double Sum(double[] a) {
            double sum = 0;
            for (int i = 0; i < a.Length; i++) {
                sum += a[i];
            }
            return sum;
        }

        /// <summary>
        /// Shrinks and then grows the tracks so their sum comes within 0.5 of available, changing
        /// the array in place. Each phase runs at most 20 rounds and recomputes the sum after every
        /// round.
        /// </summary>
        private static void AdjustSizesToAvailable(double[] sizes, double available, double min, double max) {
            if (sizes.Length == 0) {
                return;
            }
            double sum = Sum(sizes);
            const int maxIterations = 20;
            // Overflow is taken from each track in proportion to how far it sits above min. With
            // sizes 100 and 60, min 20 and available 120, the overflow of 40 is split by weights
            // 80 and 40 into 26.67 and 13.33, which gives 73.33 and 46.67.
            for (int iter = 0; iter < maxIterations && sum > available + 0.5; iter++, sum = Sum(sizes)) {
                double overflow = sum - available;
                double adjustableRemaining = 0;
                for (int i = 0; i < sizes.Length; i++) {
                    if (sizes[i] > min) {
                        adjustableRemaining += sizes[i] - min;
                    }
                }
                // Once every track is at min, nothing more can be taken and the sum stays above
                // available.
                if (adjustableRemaining <= 0.000001) {
                    break;
                }
                for (int i = 0; i < sizes.Length; i++) {
                    if (sizes[i] <= min) {
                        continue;
                    }
                    double weight = sizes[i] - min;
                    double reduce = (weight / adjustableRemaining) * overflow;
                    // The cut never takes a track below min, even when the overflow is larger than
                    // all the adjustable space.
                    reduce = Math.Min(reduce, weight);
                    sizes[i] -= reduce;
                }
            }
            for (int iter = 0; iter < maxIterations && sum < available - 0.5; iter++, sum = Sum(sizes)) {
                double gap = available - sum;
                // Without a maximum, the gap is split equally: sizes 40 and 60 with 200 available
                // each gain 50, giving 90 and 110.
                if (double.IsPositiveInfinity(max)) {
                    int count = sizes.Length;
                    if (count == 0) {
                        break;
                    }
                    double add = gap / count;
                    for (int i = 0; i < sizes.Length; i++) {
                        sizes[i] += add;
                    }
                } else {
                    // With a maximum, each track gains in proportion to its room below max and
                    // never goes past it; growth stops once every track reaches max.
                    double adjustableRemaining = 0;
                    for (int i = 0; i < sizes.Length; i++) {
                        if (sizes[i] < max) {
                            adjustableRemaining += max - sizes[i];
                        }
                    }
                    if (adjustableRemaining <= 0.000001) {
                        break;
                    }
                    for (int i = 0; i < sizes.Length; i++) {
                        if (sizes[i] >= max) {
                            continue;
                        }
                        double capacity = max - sizes[i];
                        double add = (capacity / adjustableRemaining) * gap;
                        add = Math.Min(add, capacity);
                        sizes[i] += add;
                    }
                }
            }
        }
    }
}
