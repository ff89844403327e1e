/*
 * A ListBox that lists the names of the files in the directory held by Path, optionally filtered
 * by a comma-separated Pattern. Setting either Path or Pattern runs OnRefreshList, which rebuilds
 * Files through Refresh. FileListBox_SelectionChanged copies the selected name into Filename,
 * which only this class can set. DisplayMemberPath, ItemsSource and SelectedValuePath are hidden
 * by new read-only members that return null.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace JTool.Controls
{
   /// <summary>
   /// Control to display selected path
   /// </summary>
   public partial class FileListBox
      : ListBox
   {
      #region DependencyProperty

      /// <summary>
      /// Identifies the <see cref="PathProperty"/> dependency property.
      /// </summary>
      public static readonly DependencyProperty PathProperty =
         DependencyProperty.Register(
            nameof(Path),
            typeof(string),
            typeof(FileListBox),
            new PropertyMetadata(OnRefreshList));

      /// <summary>
      /// Identifies the <see cref="FilenameProperty"/> dependency property.
      /// </summary>
      private static readonly DependencyProperty FilenameProperty =
         DependencyProperty.Register(
            nameof(Filename),
            typeof(string),
            typeof(FileListBox));

      /// <summary>
      /// Identifies the <see cref="PatternProperty"/> dependency property.
      /// </summary>
      public static readonly DependencyProperty PatternProperty =
         DependencyProperty.Register(
            nameof(Pattern),
            typeof(string),
            typeof(FileListBox),
            new PropertyMetadata(OnRefreshList));

      /// <summary>
      /// Path and Pattern share this callback, so each change rebuilds the list at once, and
      /// setting both runs Refresh twice.
      /// </summary>
      private static void OnRefreshList(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         if (d is FileListBox flb)
         {
            flb.Refresh();
         }
      }

      /// <summary>
      /// Gets or sets shown path
      /// </summary>
      public string Path
      {
         get => (string)GetValue(PathProperty);
         set => SetValue(PathProperty, value);
      }

      /// <summary>
      /// Gets or sets selected file
      /// </summary>
      public string Filename
      {
         get => (string)GetValue(FilenameProperty);
         private set => SetValue(FilenameProperty, value);
      }

      /// <summary>
      /// Gets or sets shown pattern
      /// </summary>
      public string Pattern
      {
         get => (string)GetValue(PatternProperty);
         set => SetValue(PatternProperty, value);
      }

      #endregion DependencyProperty

      #region Property

      /// <summary>
      /// Gets the files to select
      /// </summary>
      public ObservableCollection<string> Files { get; } = [];

      #endregion Property

      #region Property

      /// <inheritdoc/>
      [Browsable(false)]
      public new string? DisplayMemberPath => null;

      /// <inheritdoc/>
      [AllowNull]
      [Browsable(false)]
      [Bindable(false)]
      public new IEnumerable ItemsSource => null;

      /// <inheritdoc/>
      [Browsable(false)]
      public new string? SelectedValuePath => null;

      #endregion Property

      #region Creation

      /// <summary>
      /// Initializes a new instance of the <see cref="FileListBox"/> class.
      /// </summary>
      public FileListBox()
      {
         InitializeComponent();
      }

      private void FileListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // SelectedItem is null when nothing is selected, so Filename becomes null in that case.
         Filename = (string)SelectedItem;
      }

      /// <summary>
      /// refresh all content
      /// </summary>
      public void Refresh()
      {
         // A blank path returns before Files is cleared, so the previous list stays shown.
         if (string.IsNullOrWhiteSpace(Path))
         {
            return;
         }

         Files.Clear();
         // Any failure, such as a missing directory or denied access, is swallowed, leaving Files
         // empty or only partly filled.
         try
         {
            if (string.IsNullOrEmpty(Pattern))
            {
               // The appended backslash makes a bare drive such as "C:" list its root instead of
               // that drive's current directory. Only the name part of each full path is kept.
               foreach (string file in Directory.GetFiles(Path + "\\"))
               {
                  Files.Add(System.IO.Path.GetFileName(file));
               }
            }
            else
            {
               // For example, "*.txt, ,*.cs" yields ["*.txt", "*.cs"]. If the pattern holds only
               // commas and spaces, the array is empty and no file matches.
               string[] pattern = Pattern.Split(',', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries);

               foreach (string file in Directory.GetFiles(Path + "\\"))
               {
                  // A file is kept if any pattern matches its name. MatchesSimpleExpression treats
                  // * and ? as wildcards and ignores case by default, so "README.TXT" matches
                  // "*.txt".
                  if (pattern.Any(p => System.IO.Enumeration.FileSystemName.MatchesSimpleExpression(p.AsSpan(), System.IO.Path.GetFileName(file).AsSpan())))
                  {
                     Files.Add(System.IO.Path.GetFileName(file));
                  }
               }
            }
         }
         catch
         {
         }
      }

      #endregion
   }
}
