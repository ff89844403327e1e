/*
 * Lists installed programs in a filtered, sortable view and lets the user change whether each
 * entry is hidden. Programs holds the array built by ProgramInstallationModel.EnumeratePrograms,
 * and FilteredView is that array's default view. The view's filter shows only entries whose
 * IsUnlisted is set, unless IsDisplaySystemComponents is on. Header clicks replace the view's
 * single sort key, and checkbox and button handlers write IsHidden on the models. Double-clicking
 * a key label starts regedit at that registry path, closing the regedit this window started last.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using JTool.Dialogs;
using Microsoft.Win32;
using Unlistor.Models;

namespace Unlistor;

/// <summary>
/// MainWindow
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// Off by default. A change calls OnIsDisplaySystemComponentsChanged, which refreshes the view,
    /// because the filter reads this property only while it is being applied.
    /// </summary>
    public static readonly DependencyProperty IsDisplaySystemComponentsProperty = DependencyProperty.Register(nameof(IsDisplaySystemComponents), typeof(bool), typeof(MainWindow), new PropertyMetadata(false, OnIsDisplaySystemComponentsChanged));
    

    public static readonly DependencyProperty ProgramsProperty                         = DependencyProperty.Register(nameof(Programs), typeof(ProgramInstallationModel[]), typeof(MainWindow), new PropertyMetadata(Array.Empty<ProgramInstallationModel>()));
    

    private static void OnIsDisplaySystemComponentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not MainWindow win) return;

        win.FilteredView?.Refresh();
    }

    public bool IsDisplaySystemComponents
    {
        get => (bool)GetValue(IsDisplaySystemComponentsProperty);
        set => SetValue(IsDisplaySystemComponentsProperty, value);
    }

    public ProgramInstallationModel[] Programs
    {
        get => (ProgramInstallationModel[])GetValue(ProgramsProperty);
        private set => SetValue(ProgramsProperty, value);
    }

    /// <summary>
    /// Always the default view of the current Programs array. Each refresh builds a new array and
    /// so a new view, which starts without the previous sort.
    /// </summary>
    internal ICollectionView FilteredView { get; private set; } = null!;

    /// <summary>
    /// The regedit process started last by OpenRegedit, kept so that the next call can close it
    /// first.
    /// </summary>
    private Process? _regedit;

    public MainWindow()
    {
        InitializeComponent();

        UpdateProgramList();

        DataContext = this;

        // Once the window has first been drawn, a Click is raised on the header at index 1 as if
        // the user had clicked it, so the list opens sorted by that column.
        ContentRendered += (s, e) =>
        {
            if (list.GetColumnHeader(1) is { } header)
                header.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, header));
        };
    }

    [MemberNotNull(nameof(Programs))]
    private void UpdateProgramList()
    {
        Programs = ProgramInstallationModel.EnumeratePrograms().ToArray();

        FilteredView = CollectionViewSource.GetDefaultView(Programs);

        // The lambda reads IsDisplaySystemComponents each time it runs. Entries with a null
        // IsUnlisted appear only while that property is true, and objects that are not models
        // always pass.
        FilteredView.Filter = o =>
        {
            if (o is not ProgramInstallationModel program)
                return true;

            if (IsDisplaySystemComponents || program.IsUnlisted != null)
                return true;
            else
                return false;
        };
    }

    private void CheckBox_Checked(object sender, RoutedEventArgs e)
    {
        if (sender is not CheckBox { Tag: ProgramInstallationModel p and { IsUnlisted: not null } } c)
            return;

        // A null check state counts as not hidden.
        p.IsHidden = c.IsChecked ?? false;
    }

    private void Key_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (sender is not Label { Tag: string s } || string.IsNullOrWhiteSpace(s))
            return;

        OpenRegedit(s);
    }

    private void Hide_Click(object sender, RoutedEventArgs e)
    {
        if (list.SelectedItems.Count <= 0)
            return;

        // Flips each selected entry that can be hidden: IsUnlisted true sets IsHidden false, and
        // the reverse. Entries with a null IsUnlisted are skipped.
        foreach (ProgramInstallationModel m in list.SelectedItems)
        {
            if (m.IsUnlisted != null)
                m.IsHidden = !m.IsUnlisted.Value;
        }
    }

    private void ColumnHeader_Click(object sender, RoutedEventArgs e)
    {
        // Only a column header with a property name in its Tag sorts; other clicks bubble past.
        if (e.OriginalSource is not GridViewColumnHeader { Tag: string property })
            return;

        // The same header again turns the order round; another header starts ascending.
        var direction = FilteredView.SortDescriptions is [{ Direction: ListSortDirection.Ascending } sort] && sort.PropertyName == property
            ? ListSortDirection.Descending
            : ListSortDirection.Ascending;

        // Clearing first leaves exactly one sort key, which the one-element pattern above needs to
        // spot a repeated click on the same header.
        FilteredView.SortDescriptions.Clear();
        FilteredView.SortDescriptions.Add(new SortDescription(property, direction));
    }

    private void Refresh_Click(object sender, RoutedEventArgs e)
    {
        UpdateProgramList();
    }

    private void About_Click(object sender, RoutedEventArgs e)
    {
        AboutDialog.ShowDialog(this, null, "https://maker.example");
    }

    private void OpenRegedit(string path)
    {
        // The earlier instance is asked to close and is released before a new one starts, so only
        // one process is tracked at a time.
        if (_regedit != null)
        {
            _regedit.CloseMainWindow();
            _regedit.Dispose();
            _regedit = null;

            Application.Current.DoEvents();
        }

        // Regedit opens at the key stored in LastKey when it starts, so this value is written
        // before the process is launched.
        Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Applets\Regedit",
                          "LastKey",
                          path);

        _regedit = Process.Start("regedit");
    }
}
