using System.Windows;
using JTool.Helpers;

namespace Unlistor;

/// <summary>
/// App
/// </summary>
public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        // Machine-wide uninstall entries are written only by an administrator: an elevated copy
        // replaces this process, or, when the prompt is declined, this one goes on.
        PrivilegeHelper.ElevatePrivilege();

        base.OnStartup(e);
    }
}
