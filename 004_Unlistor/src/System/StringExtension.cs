/*
 * Splits backslash-separated paths, returning the part before the first backslash or the part
 * after the last one; with no backslash, the whole string comes back unchanged.
 */
namespace System;

public static class StringExtension
{
    public static string GetFirstSection(this string s)
    {
        var i = s.IndexOf('\\');
        if (i >= 0)
            return s.Substring(0, i);
        else
            return s;
    }

    public static string GetLastSection(this string s)
    {
        var i = s.LastIndexOf('\\');
        if (i >= 0)
            return s.Substring(i + 1, s.Length - (i+1));
        else
            return s;
    }
}
