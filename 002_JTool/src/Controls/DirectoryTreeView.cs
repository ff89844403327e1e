/*
 * Shows the folder tree of one drive, loading a folder's subfolders only when it is expanded, and
 * keeps Path in step with the selected item in both directions. Setting Drive rebuilds the tree
 * with that drive as its sole root. Setting Path walks down from the root, expanding one level per
 * path segment, and selects the matching item. Selecting an item writes its full path, held in the
 * item's Tag, back to Path, which binds two-way by default, while each Header holds the name
 * matched against path segments.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace JTool.Controls;

public partial class DirectoryTreeView : TreeView
{
    #region Fields

    public static readonly DependencyProperty DriveProperty = DependencyProperty.Register(nameof(Drive), typeof(string), typeof(DirectoryTreeView), new(OnDriveChanged));
    public static readonly DependencyProperty PathProperty = DependencyProperty.Register(nameof(Path), typeof(string), typeof(DirectoryTreeView), new FrameworkPropertyMetadata(Environment.CurrentDirectory, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPathChanged));

    #endregion

    private static void OnDriveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is DirectoryTreeView dtv && e.NewValue is string drive)
        {
            dtv.SetDrive(drive);
        }
    }
    public string Drive
    {
        get => (string)GetValue(DriveProperty);
        set => SetValue(DriveProperty, value);
    }
    private static void OnPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is DirectoryTreeView dtv && e.NewValue is string path)
        {
            dtv.EnsureExpanded(path);
        }
    }
    public string Path
    {
        get => (string)GetValue(PathProperty);
        set => SetValue(PathProperty, value);
    }
    public DirectoryTreeView()
    {
        InitializeComponent();
        // The root is taken from the initial Path, which defaults to the current directory.
        // Selecting the root sets Path to the bare drive, so the initial path is put back.
        var path = Path;
        SetDrive(path);
        Path = path;
        // The deeper path is expanded again once the control has loaded.
        Loaded += (s, e) => EnsureExpanded(Path);
    }

    /// <summary>指定されたドライブをツリーのルートに追加します。</summary>
    /// <param name="drive">ドライブを示す文字列。</param>
    private void SetDrive(string drive)
    {
        // Normalizes to two characters: "C" becomes "C:", "C:\Users" becomes "C:", and an empty
        // string stays empty and throws below.
        switch (drive.Length)
        {
        case 2:
            break;
        case 1:
            drive += ":";
            break;
        case 0:
            break;
        default:
            drive = drive[..2];
            break;
        }
        if (drive.Length != 2)
        {
            throw new ArgumentException(drive + " is not a valid drive.", nameof(drive));
        }
        // The new root is selected, which raises Item_Selected and sets Path to the bare drive,
        // for example "C:".
        Items.Clear();
        var item = CreateDirectoryItem(drive, drive);
        Items.Add(item);
        item.IsSelected = true;
    }
    /// <summary>指定されたディレクトリを表すツリービューアイテムを作成します。</summary>
    /// <param name="display">表示に使われる文字列。</param>
    /// <param name="path">ディレクトリへのパス。</param>
    /// <returns>作成したツリービューアイテム。</returns>
    private TreeViewItem CreateDirectoryItem(string display, string path)
    {
        var item = new TreeViewItem
        {
            Header = display,
            Tag = path,
            Padding = new(2),
        };
        item.SetBinding(ForegroundProperty, new Binding("Foreground") { ElementName = "parent" });
        // A null placeholder child makes the item show an expander before its folder is read.
        // Item_Expanded replaces the placeholder with real children.
        item.Items.Add(null);
        item.Selected += Item_Selected;
        item.Expanded += Item_Expanded;
        return item;
    }
    /// <remarks>
    /// 指定されたディレクトリが存在しない場合は false を返します。
    /// その次に大きい親ディレクトリ内のみが展開されます。
    /// </remarks>
    private bool EnsureExpanded(string path)
    {
        if (Items.Count == 0)
        {
            return false;
        }
        // Example: "C:\Users\me" splits into "C:", "Users", "me". The first segment is not
        // compared but taken as the root, and the final Tag check rejects a path on another drive.
        string[] dirs = path.Split(['/', '\\'], StringSplitOptions.RemoveEmptyEntries);
        if (dirs.Length == 0)
        {
            return false;
        }
        var item = Items[0] as TreeViewItem;
        for (int i = 1; i < dirs.Length; i++)
        {
            if (item == null)
            {
                return false;
            }
            item = ExpandAndFindChildItem(item, dirs[i]);
        }
        // Requires the found item's Tag to equal the whole path, ignoring case. "C:" selects the
        // root, but "C:\" fails, because the root's Tag is "C:" and child Tags carry no trailing
        // separator.
        if (!path.Equals(item?.Tag?.ToString(), StringComparison.CurrentCultureIgnoreCase))
        {
            return false;
        }
        item.IsSelected = true;
        item.BringIntoView();
        return true;
    }
    private static TreeViewItem? ExpandAndFindChildItem(TreeViewItem item, string name)
    {
        // Setting IsExpanded raises Expanded, whose handler fills Items before the loop below
        // runs. An item that is already expanded keeps the children it loaded earlier.
        if (!item.IsExpanded)
        {
            item.IsExpanded = true;
        }
        foreach (TreeViewItem child in item.Items)
        {
            if (name.Equals(child.Header.ToString(), StringComparison.CurrentCultureIgnoreCase))
            {
                return child;
            }
        }
        return null;
    }

    private void Item_Selected(object sender, RoutedEventArgs e)
    {
        if (sender is TreeViewItem item &&
            item.Tag is string path)
        {
            Path = path;
            // Selected bubbles to ancestor items, which carry this same handler. Marking it
            // handled stops them from overwriting Path with their own paths.
            e.Handled = true;
        }
    }
    private void Item_Expanded(object sender, RoutedEventArgs e)
    {
        if (sender is TreeViewItem item &&
            item.Tag is string path)
        {
            // Children are re-read on every expansion, which drops the placeholder and any subtree
            // loaded before.
            item.Items.Clear();
            try
            {
                // The appended separator makes a bare drive such as "C:" list the drive root
                // rather than that drive's current directory. A folder that cannot be read leaves
                // the item with no children.
                foreach (var dir in Directory.GetDirectories(path + "\\"))
                {
                    item.Items.Add(CreateDirectoryItem(System.IO.Path.GetFileName(dir), dir));
                }
            }
            catch { }
            finally
            {
                // Stops Expanded bubbling to ancestor items, whose handler would otherwise clear
                // and reload them and discard this subtree.
                e.Handled = true;
            }
        }
    }
}
