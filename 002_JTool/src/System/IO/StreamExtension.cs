namespace System.IO;

public static class StreamExtension
{
    /// <summary>
    /// Returns the stream itself when it can seek, else a copy of the rest of it in a
    /// <see cref="MemoryStream"/> at position 0.
    /// </summary>
    public static Stream EnsureSeekable(this Stream s)
    {
        if (s.CanSeek)
            return s;

        var copy = new MemoryStream();
        s.CopyTo(copy);
        copy.Position = 0;
        return copy;
    }
}
