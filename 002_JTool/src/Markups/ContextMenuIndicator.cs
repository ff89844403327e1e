/*
 * Attached properties that mark an element with a corner triangle while it has a ContextMenu.
 * Setting Placement hooks a watcher on the element's ContextMenu property and refreshes the
 * marker. If the element is not loaded yet, this waits for its first Loaded event. Changes to Size
 * and Brush also refresh it. Every refresh goes through UpdateIndicator, which adds or updates one
 * ContextMenuIndicatorAdorner when Placement is non-zero and a ContextMenu is set, and removes it
 * otherwise. On Unloaded the ContextMenu watcher is dropped, and a one-shot Loaded handler puts it
 * back when the element returns.
 */
using JTool.Internal;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace JTool.Markups {
    public static class ContextMenuIndicator {
        static readonly Type T = typeof(ContextMenuIndicator);
        public static readonly DependencyProperty PlacementProperty = DependencyProperty.RegisterAttached(
            "Placement",
            typeof(IndicatorPlacement),
            T,
            new PropertyMetadata(IndicatorPlacement.None, (d, e) => {
                if (d is not FrameworkElement f) return;

                // An element that is not loaded usually has no adorner layer yet, so the work is
                // put off; the handler removes itself, so it runs only once.
                if (!f.IsLoaded) {
                    RoutedEventHandler? onLoaded = null;
                    onLoaded = (s, args) => {
                        f.Loaded -= onLoaded;
                        AttachContextMenuListener(f);
                        UpdateIndicator(f);
                    };
                    f.Loaded += onLoaded;
                } else {
                    AttachContextMenuListener(f);
                    UpdateIndicator(f);
                }
            })
        );

        /// <summary>
        /// The default of 10 matches the adorner's own default Size.
        /// </summary>
        public static readonly DependencyProperty SizeProperty = DependencyProperty.RegisterAttached(
            "Size",
            typeof(double),
            T,
            new PropertyMetadata((double)10, OnVisualPropertyChanged)
        );
        /// <summary>
        /// A null Brush makes the adorner use the control's Foreground.
        /// </summary>
        public static readonly DependencyProperty BrushProperty = DependencyProperty.RegisterAttached(
            "Brush",
            typeof(Brush),
            T,
            new PropertyMetadata(null, OnVisualPropertyChanged)
        );

        static void AttachContextMenuListener(FrameworkElement f) {
            var prop = DependencyPropertyDescriptor.FromProperty(FrameworkElement.ContextMenuProperty, typeof(FrameworkElement));
            // If no descriptor is found, the element is neither watched nor refreshed here.
            if (prop is null) return;

            // Removing before adding keeps a single subscription when this runs again for the same
            // element, for example on each Placement change or reload.
            prop.RemoveValueChanged(f, ContextMenuChanged);
            prop.AddValueChanged(f, ContextMenuChanged);
            // The descriptor holds the element strongly, so the subscription ends when the element
            // leaves the visual tree and starts again when it is loaded back.
            f.Unloaded -= Element_Unloaded;
            f.Unloaded += Element_Unloaded;
        }
        static void Element_Unloaded(object sender, RoutedEventArgs e) {
            if (sender is not FrameworkElement f) return;
            DependencyPropertyDescriptor.FromProperty(FrameworkElement.ContextMenuProperty, typeof(FrameworkElement))?.RemoveValueChanged(f, ContextMenuChanged);
            // Remove-then-add keeps at most one pending Loaded handler, however many times the
            // element is unloaded.
            f.Loaded -= Element_Loaded;
            f.Loaded += Element_Loaded;
        }
        static void Element_Loaded(object sender, RoutedEventArgs e) {
            if (sender is not FrameworkElement f) return;
            // Unsubscribing first makes this a one-shot handler; the next Unloaded registers it
            // again.
            f.Loaded -= Element_Loaded;
            AttachContextMenuListener(f);
            UpdateIndicator(f);
        }
        static void ContextMenuChanged(object? sender, EventArgs e) {
            if (sender is FrameworkElement f) UpdateIndicator(f);
        }

        public static void SetPlacement(UIElement e, IndicatorPlacement v) => e.SetValue(PlacementProperty, v);
        public static IndicatorPlacement GetPlacement(UIElement e) => (IndicatorPlacement)e.GetValue(PlacementProperty);

        public static void SetSize(UIElement e, double v) => e.SetValue(SizeProperty, v);
        public static double GetSize(UIElement e) => (double)e.GetValue(SizeProperty);

        public static void SetBrush(UIElement e, Brush v) => e.SetValue(BrushProperty, v);
        public static Brush? GetBrush(UIElement e) => (Brush?)e.GetValue(BrushProperty);

        /// <summary>
        /// Size and Brush changes only show once Placement is set and a ContextMenu exists, since
        /// UpdateIndicator decides whether an adorner exists at all.
        /// </summary>
        static void OnVisualPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is FrameworkElement f) UpdateIndicator(f);
        }

        static void UpdateIndicator(FrameworkElement f) {
            var placement = GetPlacement(f);

            // A zero Placement or a missing ContextMenu removes the marker, so clearing the menu
            // at runtime hides the triangle.
            if (placement == 0 || f.ContextMenu is null) {
                RemoveAdorner(f);
            }
            else {
                AddOrUpdateAdorner(f, placement);
            }
        }
        static void AddOrUpdateAdorner(FrameworkElement f, IndicatorPlacement placement) {
            // With no adorner layer, for example no adorner decorator above the element, nothing
            // is drawn, and nothing retries until the next change or Loaded.
            var layer = AdornerLayer.GetAdornerLayer(f);
            if (layer is null) return;

            // The first existing indicator is reused and restyled instead of stacking a second
            // triangle on each refresh.
            var adorner = layer.GetAdorners(f)?
                .OfType<ContextMenuIndicatorAdorner>()
                .FirstOrDefault();

            if (adorner is not null) {
                adorner.Placement = placement;
                adorner.Size = GetSize(f);
                adorner.Brush = GetBrush(f);
                adorner.InvalidateVisual();
            } else {
                layer.Add(new ContextMenuIndicatorAdorner(f, placement) {
                    Size = GetSize(f),
                    Brush = GetBrush(f),
                });
            }
        }
        /// <summary>
        /// Only indicator adorners are removed; other adorners on the same element stay in place.
        /// </summary>
        static void RemoveAdorner(FrameworkElement f) {
            var layer = AdornerLayer.GetAdornerLayer(f);
            if (layer is null) return;

            var adorners = layer.GetAdorners(f);
            if (adorners is null || adorners.Length == 0) return;

            foreach (var adorner in adorners.OfType<ContextMenuIndicatorAdorner>()) {
                layer.Remove(adorner);
            }
        }
    }
}
