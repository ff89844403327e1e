namespace System;

/// <summary>
/// String helpers of JTool. Named apart from a program's own System.StringExtension.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Returns the first <paramref name="length"/> characters, or the whole string when it is
    /// shorter.
    /// </summary>
    public static string Left(this string s, int length)
        => s.Length <= length ? s : s[..length];

    /// <summary>
    /// Returns the string without the leading <paramref name="trim"/>, or the string itself when it
    /// does not start with it.
    /// </summary>
    public static string TrimStart(this string s, string trim)
        => s.StartsWith(trim, StringComparison.Ordinal) ? s[trim.Length..] : s;
}
