using JTool.TypeConverters;

namespace Tests;

public class StringArrayConverterTests
{
    [Fact]
    public void ConvertFrom_TrimsAndDropsBlankEntries()
    {
        var converter = new StringArrayConverter();

        Assert.True(converter.CanConvertFrom(typeof(string)));
        Assert.Equal(["a", "b"], (string[])converter.ConvertFrom(" a, ,b ")!);
    }

    [Fact]
    public void ConvertFrom_RefusesAValueThatIsNoString()
    {
        var converter = new StringArrayConverter();

        Assert.False(converter.CanConvertFrom(typeof(int)));
        Assert.Throws<NotSupportedException>(() => converter.ConvertFrom(42));
    }
}
