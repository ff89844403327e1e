using System.ComponentModel;
using System.Diagnostics;
using System.Security.Principal;

namespace JTool.Helpers;

public static class PrivilegeHelper
{
    /// <summary>
    /// Under UAC, an administrator account running without elevation reports false here, because
    /// the filtered token lacks the role.
    /// </summary>
    public static bool IsRunAsAdmin =>
        new WindowsPrincipal(WindowsIdentity.GetCurrent())
            .IsInRole(WindowsBuiltInRole.Administrator);

    /// <summary>
    /// Relaunches the current executable elevated, then terminates this process; returns and keeps
    /// running unelevated when already elevated or the path is unknown.
    /// </summary>
    public static void ElevatePrivilege()
    {
        if (IsRunAsAdmin)
        {
            return;
        }

        if (Environment.ProcessPath is null)
        {
            return;
        }

        ProcessStartInfo runElevated = new(Environment.ProcessPath)
        {
            WorkingDirectory = Environment.CurrentDirectory,
            UseShellExecute = true,
            Verb = "runas"
        };

        try
        {
            Process.Start(runElevated);
        }
        catch (Win32Exception e)
        {
            if (e.NativeErrorCode == 1223) // If user denies you
            {
                return;
            }

            throw;
        }

        // Reached only after the elevated copy started, so both instances never keep running.
        Environment.Exit(0);
    }
}
