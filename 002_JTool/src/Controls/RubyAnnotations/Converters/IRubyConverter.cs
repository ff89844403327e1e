/*
 * Contract that turns annotated text into HTML ruby or XAML ruby markup.
 */
namespace JTool.Controls.RubyAnnotations.Converters;

public interface IRubyConverter
{
    string ConvertToHtml(string text);
    string ConvertToXaml(string text);
}
