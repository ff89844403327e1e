/*
 * Unsigned bit flags for window positioning, combined with |. DrawFrame/FrameChanged share bit
 * 0x0020 and DoNotReposition/DoNotChangeOwnerZOrder share 0x0200, so the names in each pair set
 * the same bit.
 */
using System;

namespace JTool.Internal.Win32.Enumerations;

[Flags]
internal enum WindowPositionFlag : uint
{
    IgnoreResize = 0x0001,

    IgnoreMove = 0x0002,

    IgnoreZOrder = 0x0004,

    DoNotRedraw = 0x0008,

    DoNotActivate = 0x0010,

    DrawFrame = 0x0020,

    FrameChanged = 0x0020,

    ShowWindow = 0x0040,

    HideWindow = 0x0080,

    DoNotCopyBits = 0x0100,

    DoNotReposition = 0x0200,

    DoNotChangeOwnerZOrder = 0x0200,

    DoNotSendChangingEvent = 0x0400,

    DeferErase = 0x2000,

    AsynchronousWindowPosition = 0x4000
}
