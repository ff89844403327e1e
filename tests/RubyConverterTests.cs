using JTool.Controls.RubyAnnotations.Converters;

namespace Tests;

public class RubyConverterTests
{
    [Theory]
    [InlineData("漢字(かんじ)を読む", "<ruby><rt>かんじ</rt><rb>漢字</rb></ruby>を読む")]
    [InlineData("漢字（かんじ）", "<ruby><rt>かんじ</rt><rb>漢字</rb></ruby>")]
    [InlineData("漢字(ㄏㄢˋㄗˋ)", "<ruby><rt>ㄏㄢˋㄗˋ</rt><rb>漢字</rb></ruby>")]
    [InlineData("ただの文", "ただの文")]
    public void GeneralLyricConverter_AnnotatesKanaAndBopomofoReadings(string text, string html)
    {
        Assert.Equal(html, RubyConverters.GeneralLyricConverter.ConvertToHtml(text));
    }

    [Fact]
    public void GeneralLyricConverter_WrapsXamlInPreservingSpan()
    {
        string xaml = RubyConverters.GeneralLyricConverter.ConvertToXaml("漢字(かんじ) です");

        Assert.StartsWith("<Span xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" BaselineAlignment=\"Bottom\">", xaml);
        Assert.EndsWith("</TextBlock></TextBlock> です</Span>", xaml);
        Assert.Contains("<Run Style=\"{DynamicResource RubyStyle}\">かんじ</Run><LineBreak/><TextBlock Margin=\"{DynamicResource RubyOffset}\">漢字</TextBlock>", xaml);
    }

    [Fact]
    public void TokenConverter_SharesTheReadingsEndToken()
    {
        var aozora = RubyConverters.AozoraBunkoStyleConverter;

        Assert.True(aozora.IsSharingEndToken);
        Assert.Equal("私は<ruby><rt>かんじ</rt><rb>漢字</rb></ruby>と<ruby><rt>かな</rt><rb>仮名</rb></ruby>", aozora.ConvertToHtml("私は｜漢字《かんじ》と｜仮名《かな》"));
    }

    [Fact]
    public void TokenConverter_NeedsItsOwnEndToken()
    {
        var jis = RubyConverters.JisX4052StandardConverter;

        Assert.False(jis.IsSharingEndToken);
        Assert.Equal("<ruby><rt>かんじ</rt><rb>漢字</rb></ruby>", jis.ConvertToHtml("＿＾漢字（かんじ）＾＿"));
        // Without the closing token nothing is annotated.
        Assert.Equal("＿＾漢字（かんじ）", jis.ConvertToHtml("＿＾漢字（かんじ）"));
    }
}
