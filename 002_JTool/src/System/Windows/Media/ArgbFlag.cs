/*
 * One bit per channel. None is 0, and All is 1|2|4|8, which is 15.
 */
namespace System.Windows.Media;

[Flags]
public enum ArgbFlag
{
    None = 0,
    R = 1 << 0,
    G = 1 << 1,
    B = 1 << 2,
    A = 1 << 3,
    All = R | G | B | A
}
