/*
 * Picks the editor template for a PropertyItem by looking up keyed resources from the container.
 * Collections win first, then bool properties, and everything else gets the text editor.
 */
using System.Windows;
using System.Windows.Controls;

namespace JTool.Controls;

public sealed class PropertyEditorTemplateSelector : DataTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // Returns null, meaning no template, when the item is not a PropertyItem or the container
        // cannot look up resources.
        if (item is not PropertyItem p || container is not FrameworkElement element)
            return null;

        // This check comes before the type check, so a collection property never gets BoolEditor.
        if (p.IsCollection)
            return element.FindResource("CollectionEditor") as DataTemplate;

        if (p.PropertyType == typeof(bool))
            return element.FindResource("BoolEditor") as DataTemplate;

        return element.FindResource("TextEditor") as DataTemplate;
    }
}
