/*
 * Builds one regex from four delimiter tokens. Each match of textStart, base, rubyStart, reading,
 * rubyEnd and an optional textEnd is replaced with HTML ruby or XAML. Group 1 is the base and
 * group 2 is the reading. Both groups are lazy, so each stops at the first following delimiter.
 */
using System.Text.RegularExpressions;

namespace JTool.Controls.RubyAnnotations.Converters;

public class TokenConverter : IRubyConverter
{
    private readonly Regex REGEX;

    public string TextStartToken { get; private set; }
    public string TextEndToken { get; private set; }
    public string RubyStartToken { get; private set; }
    public string RubyEndToken { get; private set; }
    public bool IsSharingEndToken { get; private set; }

    public TokenConverter(string textStart, string textEnd, string rubyStart, string rubyEnd)
    {
        TextStartToken = textStart;
        TextEndToken = textEnd;
        RubyStartToken = rubyStart;
        RubyEndToken = rubyEnd;

        // An empty text end, or one equal to the ruby end, collapses into shared mode, and
        // TextEndToken is then set to RubyEndToken.
        if (string.IsNullOrEmpty(TextEndToken) || TextEndToken == RubyEndToken)
        {
            IsSharingEndToken = true;
            TextEndToken = RubyEndToken;
        }

        // In shared mode the match ends at the ruby end token. Otherwise the text end must follow
        // it directly, as in ）＾＿.
        if (IsSharingEndToken)
            REGEX = new Regex($"{TextStartToken}(.+?){RubyStartToken}(.+?){RubyEndToken}", RegexOptions.Compiled);
        else
            REGEX = new Regex($"{TextStartToken}(.+?){RubyStartToken}(.+?){RubyEndToken}{TextEndToken}", RegexOptions.Compiled);
    }

    public string ConvertToHtml(string text)
        => REGEX.Replace(text, "<ruby><rt>$2</rt><rb>$1</rb></ruby>");

    /// <summary>
    /// The reading goes in a styled Run above a LineBreak, with the base below it.
    /// </summary>
    public string ConvertToXaml(string text)
        => $"<Span xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" BaselineAlignment=\"Bottom\">{REGEX.Replace(text, "<TextBlock TextAlignment=\"Center\"><Run Style=\"{DynamicResource RubyStyle}\">$2</Run><LineBreak/><TextBlock Margin=\"{DynamicResource RubyOffset}\">$1</TextBlock></TextBlock>")}</Span>";
}
