/*
 * Switches a ContentControl's Content and ToolTip between resource keys chosen by a State value.
 * Content and Tooltip hold maps of the form "state:resourceKey;state:resourceKey". Whenever State,
 * Content or Tooltip changes, State's ToString() is looked up in each map. A match is applied with
 * SetResourceReference, so the control keeps following that resource if it changes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace JTool.Markups {
    public static class DynamicContent {
        public static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached(
            "State",
            typeof(object),
            typeof(DynamicContent),
            new PropertyMetadata(OnAnyChanged)
        );
        public static readonly DependencyProperty ContentProperty = DependencyProperty.RegisterAttached(
            "Content",
            typeof(string),
            typeof(DynamicContent),
            new PropertyMetadata(OnAnyChanged)
        );
        public static readonly DependencyProperty TooltipProperty = DependencyProperty.RegisterAttached(
            "Tooltip",
            typeof(string),
            typeof(DynamicContent),
            new PropertyMetadata(OnAnyChanged)
        );

        public static void SetState(ContentControl c, object? value) => c.SetValue(StateProperty, value);
        public static object? GetState(ContentControl c) => c.GetValue(StateProperty);

        public static void SetContent(ContentControl c, string? value) => c.SetValue(ContentProperty, value);
        public static string? GetContent(ContentControl c) => (string?)c.GetValue(ContentProperty);

        public static void SetTooltip(ContentControl c, string? value) => c.SetValue(TooltipProperty, value);
        public static string? GetTooltip(ContentControl c) => (string?)c.GetValue(TooltipProperty);

        static void OnAnyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is ContentControl c) UpdateResource(c);
        }

        static void UpdateResource(ContentControl c) {
            var state = GetState(c);
            // With a null State, the Content and ToolTip the control already shows are left as
            // they are.
            if (state is null) return;

            UpdateDependencyProperty(c, ContentControl.ContentProperty, state.ToString()!, GetContent(c));
            UpdateDependencyProperty(c, FrameworkElement.ToolTipProperty, state.ToString()!, GetTooltip(c));
        }
        /// <summary>
        /// A blank state text, a blank map or a state not in the map leaves the target property as
        /// it was, so the previous resource stays.
        /// </summary>
        static void UpdateDependencyProperty(ContentControl c, DependencyProperty p, string state, string? map) {
            if (string.IsNullOrWhiteSpace(state) || string.IsNullOrWhiteSpace(map)) {
                return;
            }

            var mapObject = ParseMap(map);
            // Lookup is exact and case-sensitive: State true gives "True", which matches "True:
            // OnText; False: OffText" and sets the resource key "OnText".
            if (mapObject.TryGetValue(state, out string? res)) {
                c.SetResourceReference(p, res);
            }
        }
        static Dictionary<string, string> ParseMap(string map) {
            var dic = new Dictionary<string, string>();
            foreach (var item in map.Split(';', StringSplitOptions.RemoveEmptyEntries)) {
                // Splitting only at the first colon lets resource keys contain colons; an entry
                // without a colon is skipped.
                var pair = item.Split(':', 2);
                if (pair.Length == 2) {
                    // Dictionary.Add throws if the same state appears twice in one map.
                    dic.Add(pair[0].Trim(), pair[1].Trim());
                }
            }

            return dic;
        }
    }
}
