namespace Tests;

/// <summary>
/// The rule of Unlistor's key column: the root before the first backslash, the entry after the
/// last.
/// </summary>
public class KeySectionTests
{
    private const string KEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{id}";

    [Fact]
    public void Sections_SplitAtTheFirstAndLastBackslash()
    {
        Assert.Equal("HKEY_LOCAL_MACHINE", KEY.GetFirstSection());
        Assert.Equal("{id}", KEY.GetLastSection());
    }

    [Fact]
    public void Sections_WithoutBackslash_AreTheWholeString()
    {
        Assert.Equal("HKEY_CURRENT_USER", "HKEY_CURRENT_USER".GetFirstSection());
        Assert.Equal("HKEY_CURRENT_USER", "HKEY_CURRENT_USER".GetLastSection());
    }

    [Fact]
    public void LastSection_AfterATrailingBackslash_IsEmpty()
    {
        Assert.Equal("HKEY_CURRENT_USER", @"HKEY_CURRENT_USER\Software\".GetFirstSection());
        Assert.Equal(string.Empty, @"HKEY_CURRENT_USER\Software\".GetLastSection());
    }
}
