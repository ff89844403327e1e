using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace JTool.Controls
{
   /// <summary>
   /// Control to display drives
   /// </summary>
   public partial class DriveComboBox : ComboBox
   {
      #region DependencyProperty

      /// <summary>
      /// Identifies the <see cref="IsLabelVisible"/> dependency property.
      /// </summary>
      public static readonly DependencyProperty IsLabelVisibleProperty =
         DependencyProperty.Register(nameof(IsLabelVisible), typeof(bool), typeof(DriveComboBox));

      /// <summary>
      /// Gets or sets if label shall be visible
      /// </summary>
      public bool IsLabelVisible
      {
         get => (bool)GetValue(IsLabelVisibleProperty);
         set => SetValue(IsLabelVisibleProperty, value);
      }

      #endregion DependencyProperty

      #region DependencyProperty

      /// <summary>
      /// Identifies the <see cref="DriveProperty"/> dependency property.
      /// </summary>
      public static readonly DependencyProperty DriveProperty =
         DependencyProperty.Register(
            nameof(Drive),
            typeof(string),
            typeof(DriveComboBox),
            new FrameworkPropertyMetadata(System.Environment.CurrentDirectory.Left(3),
               FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
               OnDriveChanged));

      /// <summary>
      /// Event to use when the <see cref="DependencyProperty"/>  has changed 
      /// </summary>
      private static void OnDriveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         // Only a non-empty string is reduced to its root; null or empty keeps the value as set.
         if (d is DriveComboBox cb && e.NewValue is string v && !string.IsNullOrEmpty(v))
         {
            // A full path such as "C:\Data\x.txt" has the root "C:\", so binding any folder path
            // selects its drive.
            string? p = Path.GetPathRoot(v);
            // Skipping when the value already is its root stops the reassignment below from
            // re-entering this callback without end.
            if (p != null && p != v)
            {
               cb.Drive = p;
            }
         }
      }

      /// <summary>
      /// Gets or sets shown path
      /// </summary>
      public string Drive
      {
         get => (string)GetValue(DriveProperty);
         set => SetValue(DriveProperty, value);
      }

      #endregion DependencyProperty

      #region Property

      /// <summary>
      /// Gets the drives to select
      /// </summary>
      public ObservableCollection<DriveItem> Drives { get; } = [];

      #endregion Property

      #region Property

      /// <inheritdoc/>
      [Browsable(false)]
      public new bool IsEditable => false;

      /// <inheritdoc/>
      [Browsable(false)]
      public new bool IsReadOnly => true;

      /// <inheritdoc/>
      [AllowNull]
      [Browsable(false)]
      public new ItemCollection Items => null;

      #endregion Property

      #region Creation

      /// <summary>
      /// Initializes a new instance of the <see cref="DriveComboBox"/> class.
      /// </summary>
      public DriveComboBox()
      {
         InitializeComponent();
         Refresh();
      }

      private void Refresh()
      {
         Drives.Clear();

         // Drives are sorted by name so the pick list order does not depend on the order the
         // system reports them.
         foreach (DriveInfo drive in DriveInfo.GetDrives().OrderBy(x => x.Name))
         {
            // A drive that throws an IOException while its item is built is left out of the list
            // instead of aborting the whole refresh.
            try
            {
               Drives.Add(new(drive));
            }
            catch (IOException)
            {
            }
         }

         // Resets the selection to the current drive, taking the first three characters, e.g.
         // "C:\" from "C:\Work".
         Drive = System.Environment.CurrentDirectory.Left(3);
      }

      #endregion Creation
   }
}
