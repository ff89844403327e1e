/*
 * Rewrites lyric text written as base(reading) or base（reading） into ruby markup, either HTML or a
 * XAML Span. The Japanese (kana) pass runs first and the Bopomofo pass second, and both use the
 * same replacement template.
 */
using System.Text.RegularExpressions;

namespace JTool.Controls.RubyAnnotations.Converters;

public partial class GeneralLyricConverter : IRubyConverter
{
    private static readonly Regex JP_REG = GenerateJapaneseRegex();
    private static readonly Regex TW_REG = GenerateTaiwaneseRegex();
    /// <summary>
    /// In both templates, $1 is the whole base text and $4 is the reading. Groups 2, 3 and 5 are
    /// the inner repeat and the two brackets.
    /// </summary>
    private const string HTML = "<ruby><rt>$4</rt><rb>$1</rb></ruby>";
    private const string XAML = "<TextBlock TextAlignment=\"Center\"><Run Style=\"{DynamicResource RubyStyle}\">$4</Run><LineBreak/><TextBlock Margin=\"{DynamicResource RubyOffset}\">$1</TextBlock></TextBlock>";

    public string ConvertToHtml(string text)
        => TW_REG.Replace(JP_REG.Replace(text, HTML), HTML);

    /// <summary>
    /// The whitespace-preserving Span declares the WPF presentation namespace so the replaced text
    /// parses as standalone XAML.
    /// </summary>
    public string ConvertToXaml(string text)
        => $"<Span xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" BaselineAlignment=\"Bottom\">{TW_REG.Replace(JP_REG.Replace(text, XAML), XAML)}</Span>";

    /// <summary>
    /// The base is either a run of characters that are not kana, CJK punctuation, Latin, spaces or
    /// brackets (々 is allowed back in), or a run of Latin letters. For example, 漢字(かんじ) becomes
    /// &lt;rt&gt;かんじ&lt;/rt&gt;&lt;rb&gt;漢字&lt;/rb&gt;.
    /// </summary>
    [GeneratedRegex(@"(([^\p{IsCJKSymbolsandPunctuation}\p{IsKatakana}\p{IsHiragana}\p{IsKatakanaPhoneticExtensions}A-Za-z\s\(\)（）　]|々)+|[A-Za-z]+)(\(|（)([\p{IsKatakana}\p{IsHiragana}\p{IsKatakanaPhoneticExtensions}]+)(\)|）)", RegexOptions.Compiled)]
    private static partial Regex GenerateJapaneseRegex();

    [GeneratedRegex(@"(([^\p{IsCJKSymbolsandPunctuation}\p{IsBopomofo}\p{IsBopomofoExtended}\p{IsSpacingModifierLetters}A-Za-z\s\(\)（）　]+))(\(|（)([\p{IsBopomofo}\p{IsBopomofoExtended}\p{IsSpacingModifierLetters}]+)(\)|）)", RegexOptions.Compiled)]
    private static partial Regex GenerateTaiwaneseRegex();
}
