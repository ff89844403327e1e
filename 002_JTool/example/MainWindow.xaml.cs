using System.Windows;
using JTool.Dialogs;

namespace JToolExample;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }

    private void Message_Click(object sender, RoutedEventArgs e)
    {
        MessageDialog.Show("A message from JTool's MessageDialog.", null, this, MessageBoxImage.Information);
    }
}
