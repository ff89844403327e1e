using System.Windows.Threading;

namespace System.Windows;

public static class ApplicationExtension
{
    /// <summary>
    /// Runs the work queued on the application's dispatcher, down to background priority, before
    /// it returns.
    /// </summary>
    public static void DoEvents(this Application app)
    {
        var frame = new DispatcherFrame();
        // Queued behind the pending work, this ends the nested loop once that work has run.
        app.Dispatcher.BeginInvoke(DispatcherPriority.Background, () => frame.Continue = false);
        Dispatcher.PushFrame(frame);
    }
}
