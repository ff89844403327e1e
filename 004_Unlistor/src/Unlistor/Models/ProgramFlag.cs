namespace Unlistor.Models;

/// <summary>
/// Where an uninstall entry was found.
/// </summary>
[Flags]
public enum ProgramFlag
{
    None = 0,

    /// <summary>
    /// The entry of a 32-bit program, under WOW6432Node.
    /// </summary>
    Wow64 = 1 << 0,
}
