/*
 * Turns caller-supplied elements into a custom title bar, caption buttons and resize handles for a
 * window that has no system frame, and optionally snaps the window to its monitor's work area.
 * Each element property setter goes through ReplaceElement, which unhooks the old element and
 * wires mouse handlers into the new one. Title presses and resize-handle presses are passed to the
 * system by messages sent to Handle, so the system runs the move or size loop itself. While that
 * loop runs, the window hook rewrites the rectangle the system proposes, so edges within
 * SnapDistance land exactly on the work area.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using JTool.Computers;
using JTool.Internal.Win32;
using Rect = JTool.Internal.Win32.Rect;

namespace JTool.Helpers
{
    public class BorderlessWindowHelper
    {
        private readonly Window OWNER;
        /// <summary>
        /// Cursor each resize element had before it was attached, restored when it is detached.
        /// </summary>
        private readonly Dictionary<FrameworkElement, Cursor> CURSOR = [];
        /// <summary>
        /// Which sizing command a press on each attached resize element sends; Resizer_Press looks
        /// elements up here.
        /// </summary>
        private readonly Dictionary<FrameworkElement, SystemCommand> CMD = [];

        private FrameworkElement? _title;
        private FrameworkElement? _minimize;
        private FrameworkElement? _maximize;
        private FrameworkElement? _close;
        private FrameworkElement? _topBorder;
        private FrameworkElement? _bottomBorder;
        private FrameworkElement? _leftBorder;
        private FrameworkElement? _rightBorder;
        private FrameworkElement? _topLeftCorner;
        private FrameworkElement? _bottomLeftCorner;
        private FrameworkElement? _topRightCorner;
        private FrameworkElement? _bottomRightCorner;

        public bool DefaultSnap { get; set; } = true;
        /// <summary>
        /// Snap threshold in screen pixels, compared against the distance between a window edge and
        /// the matching work-area edge.
        /// </summary>
        public int SnapDistance { get; set; } = 8;
        /// <summary>
        /// Zero until the owner's SourceInitialized event runs; the title drag and StartResize send
        /// their messages to this handle.
        /// </summary>
        public IntPtr Handle { get; private set; }
        
        public bool EnableSnap { get; set; }
        /// <summary>
        /// When set, holding these modifiers inverts DefaultSnap for the current move or resize;
        /// see ShouldSnap.
        /// </summary>
        public ModifierKeys? SnapModifier { get; set; }

        public FrameworkElement? Title
        {
            get => _title;
            set => ReplaceElement(ref _title, value,
                x => x.PreviewMouseLeftButtonDown -= Title_PreviewMouseLeftButtonDown,
                x => x.PreviewMouseLeftButtonDown += Title_PreviewMouseLeftButtonDown);
        }
        public FrameworkElement? Minimize
        {
            get => _minimize;
            set => ReplaceElement(ref _minimize, value,
                x => x.PreviewMouseLeftButtonUp -= Minimize_PreviewMouseLeftButtonUp,
                x => x.PreviewMouseLeftButtonUp += Minimize_PreviewMouseLeftButtonUp);
        }
        public FrameworkElement? Maximize
        {
            get => _maximize;
            set => ReplaceElement(ref _maximize, value,
                x => x.PreviewMouseLeftButtonUp -= Maximize_PreviewMouseLeftButtonUp,
                x => x.PreviewMouseLeftButtonUp += Maximize_PreviewMouseLeftButtonUp);
        }
        public FrameworkElement? Close
        {
            get => _close;
            set => ReplaceElement(ref _close, value,
                x => x.PreviewMouseLeftButtonUp -= Close_PreviewMouseLeftButtonUp,
                x => x.PreviewMouseLeftButtonUp += Close_PreviewMouseLeftButtonUp);
        }
        public FrameworkElement? TopBorder
        {
            get => _topBorder;
            set => ReplaceElement(ref _topBorder, value, DetachResizeElement,
                x => AttachResizeElement(x, SystemCommand.Size_Top, Cursors.SizeNS));
        }
        public FrameworkElement? BottomBorder
        {
            get => _bottomBorder;
            set => ReplaceElement(ref _bottomBorder, value, DetachResizeElement,
                x => AttachResizeElement(x, SystemCommand.Size_Bottom, Cursors.SizeNS));
        }
        public FrameworkElement? LeftBorder
        {
            get => _leftBorder;
            set => ReplaceElement(ref _leftBorder, value, DetachResizeElement,
                x => AttachResizeElement(x, SystemCommand.Size_Left, Cursors.SizeWE));
        }
        public FrameworkElement? RightBorder
        {
            get => _rightBorder;
            set => ReplaceElement(ref _rightBorder, value, DetachResizeElement,
                x => AttachResizeElement(x, SystemCommand.Size_Right, Cursors.SizeWE));
        }
        public FrameworkElement? TopLeftCorner
        {
            get => _topLeftCorner;
            set => ReplaceElement(ref _topLeftCorner, value, DetachResizeElement,
                x => AttachResizeElement(x, SystemCommand.Size_TopLeft, Cursors.SizeNWSE));
        }
        public FrameworkElement? BottomLeftCorner
        {
            get => _bottomLeftCorner;
            set => ReplaceElement(ref _bottomLeftCorner, value, DetachResizeElement,
                x => AttachResizeElement(x, SystemCommand.Size_BottomLeft, Cursors.SizeNESW));
        }
        public FrameworkElement? TopRightCorner
        {
            get => _topRightCorner;
            set => ReplaceElement(ref _topRightCorner, value, DetachResizeElement,
                x => AttachResizeElement(x, SystemCommand.Size_TopRight, Cursors.SizeNESW));
        }
        public FrameworkElement? BottomRightCorner
        {
            get => _bottomRightCorner;
            set => ReplaceElement(ref _bottomRightCorner, value, DetachResizeElement,
                x => AttachResizeElement(x, SystemCommand.Size_BottomRight, Cursors.SizeNWSE));
        }

        public BorderlessWindowHelper(Window owner)
        {
            OWNER = owner;

            // The hook is only installed from this event, so the helper must be created before the
            // window's source is initialized; otherwise Handle stays zero and no snapping happens.
            OWNER.SourceInitialized += (s, e) =>
            {
                Handle = new WindowInteropHelper(OWNER).EnsureHandle();

                if (PresentationSource.FromVisual(OWNER) is HwndSource source)
                {
                    source.AddHook(WndProc);
                }
            };
        }

        /// <summary>
        /// Only adjusts the rectangle in place and never sets handled, so WPF and the default
        /// window procedure still process every message.
        /// </summary>
        private IntPtr WndProc(IntPtr handle, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // A maximized window already fills the work area, so snapping is skipped.
            if (!EnableSnap || OWNER.WindowState == WindowState.Maximized)
            {
                return IntPtr.Zero;
            }

            switch ((WindowsMessage)msg)
            {
                case WindowsMessage.Sizing:
                    // For a sizing message, wParam names the edge being dragged and lParam points
                    // to the proposed window rectangle in screen coordinates.
                    SnapSizing(lParam, (SizingEdge)(int)wParam);
                    break;
                case WindowsMessage.Moving:
                    SnapMoving(lParam);
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Changes position only: each test shifts the whole rectangle, keeping its width and
        /// height.
        /// </summary>
        private void SnapMoving(IntPtr window)
        {
            if (!ShouldSnap())
            {
                return;
            }

            Rect rect = Marshal.PtrToStructure<Rect>(window);
            Rect work = GetWorkArea(ref rect);

            int limit = SnapDistance;

            // Example: work.Left 0, rect.Left 5, limit 8: the gap of 5 is within the limit, so the
            // rectangle shifts by -5 and its left edge lands on 0.
            if (Math.Abs(rect.Left - work.Left) <= limit)
            {
                rect.Offset(work.Left - rect.Left, 0);
            }

            if (Math.Abs(rect.Top - work.Top) <= limit)
            {
                rect.Offset(0, work.Top - rect.Top);
            }

            // Right is tested after left, so if the window is nearly as wide as the work area both
            // may match and the right edge wins; bottom wins over top in the same way.
            if (Math.Abs(rect.Right - work.Right) <= limit)
            {
                rect.Offset(work.Right - rect.Right, 0);
            }

            if (Math.Abs(rect.Bottom - work.Bottom) <= limit)
            {
                rect.Offset(0, work.Bottom - rect.Bottom);
            }

            // Writing the rectangle back through the same pointer is how the system learns the
            // adjusted position.
            Marshal.StructureToPtr(rect, window, true);
        }

        /// <summary>
        /// Unlike SnapMoving, this moves only the edges being dragged, so the opposite edges stay
        /// put and the size changes.
        /// </summary>
        private void SnapSizing(IntPtr window, SizingEdge edge)
        {
            if (!ShouldSnap())
            {
                return;
            }

            Rect rect = Marshal.PtrToStructure<Rect>(window);
            Rect work = GetWorkArea(ref rect);

            int limit = SnapDistance;

            // Horizontal and vertical edges are handled in two separate switches so corner drags
            // can snap on both axes; pure Top and Bottom fall through the first switch untouched.
            switch (edge)
            {
                case SizingEdge.Left:
                case SizingEdge.TopLeft:
                case SizingEdge.BottomLeft:
                    if (Math.Abs(rect.Left - work.Left) <= limit)
                    {
                        rect.Left = work.Left;
                    }
                    break;
                case SizingEdge.Right:
                case SizingEdge.TopRight:
                case SizingEdge.BottomRight:
                    if (Math.Abs(rect.Right - work.Right) <= limit)
                    {
                        rect.Right = work.Right;
                    }
                    break;
            }

            switch (edge)
            {
                case SizingEdge.Top:
                case SizingEdge.TopLeft:
                case SizingEdge.TopRight:
                    if (Math.Abs(rect.Top - work.Top) <= limit)
                    {
                        rect.Top = work.Top;
                    }
                    break;
                case SizingEdge.Bottom:
                case SizingEdge.BottomLeft:
                case SizingEdge.BottomRight:
                    if (Math.Abs(rect.Bottom - work.Bottom) <= limit)
                    {
                        rect.Bottom = work.Bottom;
                    }
                    break;
            }

            Marshal.StructureToPtr(rect, window, true);
        }

        /// <summary>
        /// Returns EnableSnap &amp;&amp; (DefaultSnap XOR modifier held). With DefaultSnap true,
        /// holding the modifier suppresses snapping; with it false, holding the modifier turns
        /// snapping on.
        /// </summary>
        private bool ShouldSnap()
        {
            if (!EnableSnap)
            {
                return false;
            }
            else if (!SnapModifier.HasValue)
            {
                return DefaultSnap;
            }

            // HasFlag needs every bit of SnapModifier to be held; extra modifiers held at the same
            // time do not stop the match.
            bool isModified = Keyboard.Modifiers.HasFlag(SnapModifier.Value);
            return DefaultSnap ^ isModified;
        }

        private static Rect GetWorkArea(ref Rect rect)
        {
            // Picks the monitor nearest to the rectangle, or the primary one, so a window partly
            // off-screen still gets a work area to snap to.
            IntPtr monitor = NativeMethods.MonitorFromRect(ref rect, DefaultScreen.NearestOrPrimary);

            MonitorInfo info = new();
            NativeMethods.GetMonitorInfo(monitor, ref info);

            return info.WorkArea;
        }

        /// <summary>
        /// Keeps each slot wired to at most one element: assigning the same element again does
        /// nothing, the old element is detached before the field changes, and the new one is
        /// attached. When the element unloads, its handlers are removed again.
        /// </summary>
        private static void ReplaceElement(
            ref FrameworkElement? field, FrameworkElement? value,
            Action<FrameworkElement> detach, Action<FrameworkElement> attach)
        {
            if (field == value)
            {
                return;
            }
            else if (field != null)
            {
                detach(field);
            }

            field = value;

            if (value != null)
            {
                attach(value);
                value.Unloaded += (_, _) => detach(value);
            }
        }

        /// <summary>
        /// Registers the element as a resize handle: saves its cursor and gives it the resize
        /// cursor, records its command, then listens for presses.
        /// </summary>
        private void AttachResizeElement(FrameworkElement e, SystemCommand cmd, Cursor? c)
        {
            if (c != null && e != null)
            {
                // TryAdd keeps the first saved cursor, so attaching the same element again does
                // not overwrite its original cursor with the resize cursor.
                CURSOR.TryAdd(e, e.Cursor);
                e.Cursor = c;
            }

            // If the element is already in CMD, its first command is kept.
            CMD.TryAdd(e, cmd);
            e.PreviewMouseLeftButtonDown += Resizer_Press;
        }

        /// <summary>
        /// Undoes AttachResizeElement: stops reacting to presses, forgets the command and puts back
        /// the saved cursor if one was recorded.
        /// </summary>
        private void DetachResizeElement(FrameworkElement e)
        {
            e.PreviewMouseLeftButtonDown -= Resizer_Press;
            CMD.Remove(e);

            if (CURSOR.TryGetValue(e, out Cursor? c) && e != null)
            {
                CURSOR.Remove(e);
                e.Cursor = c;
            }
        }

        /// <summary>
        /// A second press within the double-click time toggles maximize instead of starting a drag.
        /// </summary>
        private void Title_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                OWNER.WindowState = OWNER.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            }
            else
            {
                // Mouse capture is released first so the system can take over the mouse for the
                // non-client press sent next, which drives the move loop whose Moving messages
                // WndProc snaps.
                NativeMethods.ReleaseCapture();
                NativeMethods.SendMessage(Handle, WindowsMessage.NonClientLeftButtonDown, 2, 0);
            }
        }
        private void Minimize_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OWNER.WindowState = WindowState.Minimized;
        }
        private void Maximize_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OWNER.WindowState = OWNER.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }
        private void Close_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OWNER.Close();
        }
        private void Resizer_Press(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement element && CMD.TryGetValue(element, out SystemCommand cmd))
            {
                StartResize(cmd);
            }
        }

        /// <summary>
        /// The system-command message makes the system run its sizing loop from the current mouse
        /// position, which raises the Sizing messages handled by SnapSizing.
        /// </summary>
        private void StartResize(SystemCommand cmd)
        {
            // Converting through uint zero-extends the command value into the pointer-sized
            // parameter rather than sign-extending it.
            IntPtr wParam = (IntPtr)(uint)(int)cmd;
            _ = NativeMethods.SendMessage(Handle, WindowsMessage.SystemCommand, wParam, IntPtr.Zero);
        }
    }
}
