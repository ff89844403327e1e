/*
 * Lays out child elements in a single row or column, where one child chosen by index takes
 * whatever length its siblings leave between them. MeasureOverride first measures every child with
 * the full available size and sums the lengths of the children before and after the chosen one. It
 * then measures the chosen child again within the leftover length. ArrangeOverride packs the
 * earlier children from the start edge and the later ones back from the end edge, then stretches
 * the chosen one across the gap. An index below zero packs all children against the end edge, and
 * an index at or past the child count packs them from the start edge.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JTool.Controls
{
    /// <summary>
    /// 指定した要素を中央に配置するためのパネルを定義します。
    /// </summary>
    public class CenterPanel : Panel
    {
        #region 依存関係プロパティ

        /// <summary>Orientation依存関係プロパティ。</summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation",
            typeof(Orientation), typeof(CenterPanel),
            new FrameworkPropertyMetadata { DefaultValue = Orientation.Vertical, AffectsMeasure = true }
            );

        /// <summary>
        /// <see cref="JTool.Controls.CenterPanel.OrientationProperty"/> に関連付けられた
        /// <see cref="DependencyProperty"/> を取得および設定します。
        /// </summary>
        public Orientation Orientation {
            // Defaults to Vertical, and because the metadata sets AffectsMeasure, changing it
            // makes the panel measure again.
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }


        /// <summary>CenterIndex依存関係プロパティ。</summary>
        public static readonly DependencyProperty CenterIndexProperty = DependencyProperty.Register("CenterIndex",
            typeof(int), typeof(CenterPanel),
            new FrameworkPropertyMetadata { DefaultValue = -1, AffectsMeasure = true }
            );

        /// <summary>
        /// <see cref="JTool.Controls.CenterPanel.CenterIndexProperty"/> に関連付けられた
        /// <see cref="DependencyProperty"/> を取得および設定します。
        /// </summary>
        public int CenterIndex {
            // Defaults to -1, which packs every child against the end edge; any value at or above
            // the child count packs them from the start instead, so only indices 0 to Count-1 pick
            // a stretched child.
            get { return (int)GetValue(CenterIndexProperty); }
            set { SetValue(CenterIndexProperty, value); }
        }

        #endregion

        /// <summary>
        /// このパネルによって指定された、
        /// 子要素群を仮想的に配置するために必要となるサイズを測定します。
        /// </summary>
        /// <param name="availableSize">
        /// 子要素に許可された最大のサイズ。
        /// 無制限を表す Infinity を渡すことも可能です。
        /// 子要素が積極的にサイズを変更する場合など、子要素は測定結果として、このサイズよりも小さいまたは大きいサイズを返すことができます。
        /// </param>
        /// <returns>
        /// このオブジェクトが指定した親に対して目的のサイズ。
        /// 子要素が配置要求の親として使われる場合、目的の大きさは配置されることが決まっている領域よりも大きいかもしれません。
        /// </returns>
        protected override Size MeasureOverride(Size availableSize) {
            // 子要素を持たない場合はZero返却
            if (InternalChildren.Count == 0)
                return new Size();

            // In the vertical branch these two totals hold heights, not widths, despite their
            // names.
            double leftWidth = 0;
            double rightWidth = 0;
            // Every child gets a first measure with the full available size so its DesiredSize is
            // known before the totals below are summed; the chosen child is measured again later
            // with a tighter limit.
            foreach (UIElement? child in InternalChildren) {
                child?.Measure(availableSize);
            }

            // In horizontal mode lengths add up along X and the height is the tallest child's
            // desired height.
            if (Orientation == Orientation.Horizontal) {
                // With no chosen child the result is the sum of all widths, e.g. 40 + 60 = 100
                // wide, matching the end-aligned packing in ArrangeOverride.
                if (CenterIndex < 0) {
                    foreach (UIElement? child in InternalChildren) {
                        rightWidth += child!.DesiredSize.Width;
                    }
                    return new Size(rightWidth, GetMaxHeight());
                }

                // Gives the same total as the negative case; the two cases differ only in how
                // ArrangeOverride places the children.
                if (CenterIndex >= InternalChildren.Count) {
                    foreach (UIElement? child in InternalChildren) {
                        leftWidth += child!.DesiredSize.Width;
                    }
                    return new Size(leftWidth, GetMaxHeight());
                }

                // Only children before and after the chosen index count here; the chosen child's
                // own first-pass width is left out.
                for (int i = 0; i < CenterIndex; i++) {
                    leftWidth += InternalChildren[i]!.DesiredSize.Width;
                }
                for (int i = CenterIndex + 1; i < InternalChildren.Count; i++) {
                    rightWidth += InternalChildren[i]!.DesiredSize.Width;
                }

                // Leftover width for the chosen child, clamped to zero when the siblings already
                // exceed the space. Example: available 200, before 50, after 70 gives 80, while an
                // infinite available width stays infinite.
                double centerMax = Math.Max(0, availableSize.Width - leftWidth - rightWidth);
                var item = InternalChildren[CenterIndex];
                // Re-measuring replaces the chosen child's first-pass DesiredSize, so the return
                // value and GetMaxHeight see the constrained size.
                item!.Measure(new Size(centerMax, availableSize.Height));

                // Clamped to the available width so the panel does not ask for more than it was
                // offered; e.g. 50 + 60 + 70 = 180 against 200 returns 180, and with Infinity the
                // plain sum is returned.
                return new Size(Math.Min(availableSize.Width, leftWidth + item.DesiredSize.Width + rightWidth), GetMaxHeight());
            }
            else {
                // Mirrors the horizontal branch: heights add up along Y and the width is the
                // widest child's desired width.
                if (CenterIndex < 0) {
                    foreach (UIElement? child in InternalChildren) {
                        rightWidth += child!.DesiredSize.Height;
                    }
                    return new Size(GetMaxWidth(), rightWidth);
                }

                if (CenterIndex >= InternalChildren.Count) {
                    foreach (UIElement? child in InternalChildren) {
                        leftWidth += child!.DesiredSize.Height;
                    }
                    return new Size(GetMaxWidth(), leftWidth);
                }

                for (int i = 0; i < CenterIndex; i++) {
                    leftWidth += InternalChildren[i]!.DesiredSize.Height;
                }
                for (int i = CenterIndex + 1; i < InternalChildren.Count; i++) {
                    rightWidth += InternalChildren[i]!.DesiredSize.Height;
                }

                // Leftover height for the chosen child, clamped to zero in the same way as the
                // horizontal case.
                double centerMax = Math.Max(0, availableSize.Height - leftWidth - rightWidth);
                var item = InternalChildren[CenterIndex];
                item!.Measure(new Size(availableSize.Width, centerMax));

                return new Size(GetMaxWidth(), Math.Min(availableSize.Height, leftWidth + item.DesiredSize.Height + rightWidth));
            }
        }

        /// <summary>
        /// このパネルによって指定された、
        /// 子要素を配置して、このパネルのサイズを決定します。
        /// </summary>
        /// <param name="finalSize">このオブジェクトの親に使われる最終的なサイズ。</param>
        /// <returns>このオブジェクトが実際に使用したサイズ。</returns>
        protected override Size ArrangeOverride(Size finalSize) {

            // Running offset from the start edge; in vertical mode it tracks Y, and in the
            // negative-index case it starts at the end edge and moves back.
            double width = 0;
            if (Orientation == Orientation.Horizontal) {
                // Walks backwards from the right edge so the last child touches it while the
                // children keep their order from left to right. Example: final width 300 with
                // children of 40 and 60 places them at x=200 and x=240, and children wider than
                // the panel get a negative X.
                if (CenterIndex < 0) {
                    width = finalSize.Width;
                    for (int i = InternalChildren.Count - 1; i >= 0 ; i--) {
                        var child = InternalChildren[i];
                        if (child != null) {
                            var desiredWidth = child.DesiredSize.Width;
                            width -= desiredWidth;
                            child.Arrange(new Rect(width, 0, desiredWidth, finalSize.Height));
                        }
                    }
                }
                else if (CenterIndex >= InternalChildren.Count) {
                    // Packs every child from the left edge at its desired width, leaving any spare
                    // room on the right.
                    width = 0;
                    foreach (UIElement? child in InternalChildren) {
                        if (child != null) {
                            var desiredWidth = child.DesiredSize.Width;
                            child.Arrange(new Rect(width, 0, desiredWidth, finalSize.Height));
                            width += desiredWidth;
                        }
                    }
                }
                else {
                    // Children before the chosen index are placed from the left edge, so width
                    // ends at the chosen child's start X.
                    for (int i = 0; i < CenterIndex; i++) {
                        var child = InternalChildren[i];
                        if (child != null) {
                            var desiredWidth = child.DesiredSize.Width;
                            child.Arrange(new Rect(width, 0, desiredWidth, finalSize.Height));
                            width += desiredWidth;
                        }
                    }

                    // rightWidth moves back from the right edge and ends at the chosen child's end
                    // X.
                    double rightWidth = finalSize.Width;
                    for (int i = InternalChildren.Count - 1; i > CenterIndex; i--) {
                        var child = InternalChildren[i];
                        if (child != null) {
                            var desiredWidth = child.DesiredSize.Width;
                            rightWidth -= desiredWidth;
                            child.Arrange(new Rect(rightWidth, 0, desiredWidth, finalSize.Height));
                        }
                    }

                    // The chosen child fills the gap between the two groups, with zero width if
                    // they overlap. Example: final width 300, before 50 + 30, after 40 gives x=80
                    // and width 300 - 40 - 80 = 180.
                    double centerWidth = Math.Max(0, rightWidth - width);
                    InternalChildren[CenterIndex]!.Arrange(new Rect(width, 0, centerWidth, finalSize.Height));
                }
            }
            else {
                // Mirrors the horizontal arrangement: offsets are Y positions and every child
                // spans the full final width.
                if (CenterIndex < 0) {
                    width = finalSize.Height;
                    for (int i = InternalChildren.Count - 1; i >= 0; i--) {
                        var child = InternalChildren[i];
                        if (child != null) {
                            var desiredWidth = child.DesiredSize.Height;
                            width -= desiredWidth;
                            child.Arrange(new Rect(0, width, finalSize.Width, desiredWidth));
                        }
                    }
                }
                else if (CenterIndex >= InternalChildren.Count) {
                    width = 0;
                    foreach (UIElement? child in InternalChildren) {
                        if (child != null) {
                            var desiredWidth = child.DesiredSize.Height;
                            child.Arrange(new Rect(0, width, finalSize.Width, desiredWidth));
                            width += desiredWidth;
                        }
                    }
                }
                else {
                    for (int i = 0; i < CenterIndex; i++) {
                        var child = InternalChildren[i];
                        if (child != null) {
                            var desiredWidth = child.DesiredSize.Height;
                            child.Arrange(new Rect(0, width, finalSize.Width, desiredWidth));
                            width += desiredWidth;
                        }
                    }

                    double rightWidth = finalSize.Height;
                    for (int i = InternalChildren.Count - 1; i > CenterIndex; i--) {
                        var child = InternalChildren[i];
                        if (child != null) {
                            var desiredWidth = child.DesiredSize.Height;
                            rightWidth -= desiredWidth;
                            child.Arrange(new Rect(0, rightWidth, finalSize.Width, desiredWidth));
                        }
                    }

                    // The gap between the top and bottom groups becomes the chosen child's height,
                    // clamped to zero.
                    double centerWidth = Math.Max(0, rightWidth - width);
                    InternalChildren[CenterIndex]!.Arrange(new Rect(0, width, finalSize.Width, centerWidth));
                }
            }
            // The panel reports the full final size as used, even when the children overflow it or
            // leave space.
            return finalSize;
        }

        /// <summary>
        /// <see cref="InternalChildren"/> の中で最大の高さを取得します。
        /// </summary>
        /// <returns></returns>
        private double GetMaxHeight() {
            // Starts at zero, so a panel whose children are all null or zero-height reports zero
            // height.
            double maxHeight = 0;
            foreach (UIElement? child in InternalChildren) {
                if (child != null) {
                    maxHeight = Math.Max(maxHeight, child.DesiredSize.Height);
                }
            }
            return maxHeight;
        }

        
        /// <summary>
        /// <see cref="InternalChildren"/> の中で最大の幅を取得します。
        /// </summary>
        /// <returns></returns>
        private double GetMaxWidth() {
            // Same scan over widths; the result is the panel width in vertical mode.
            double maxWidth = 0;
            foreach (UIElement? child in InternalChildren) {
                if (child != null) {
                    maxWidth = Math.Max(maxWidth, child.DesiredSize.Width);
                }
            }
            return maxWidth;
        }
    }
}
