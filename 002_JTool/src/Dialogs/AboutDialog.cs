using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Navigation;

namespace JTool.Dialogs
{
    /// <summary>
    /// Shows the program's name, version and copyright, read from the entry assembly, and a link.
    /// </summary>
    public partial class AboutDialog : Window
    {
        /// <summary>
        /// Shows the <see cref="AboutDialog"/> owned by <paramref name="owner"/> and waits until it
        /// is closed.
        /// </summary>
        /// <param name="owner">The window that owns the dialog.</param>
        /// <param name="icon">The image shown; <see langword="null"/> shows the owner's icon.</param>
        /// <param name="url">The link, opened in the default browser.</param>
        public static bool? ShowDialog(Window owner, ImageSource? icon, string url)
            => new AboutDialog(owner, icon, url).ShowDialog();

        private AboutDialog(Window owner, ImageSource? icon, string url)
        {
            InitializeComponent();

            Owner = owner;
            image.Source = icon ?? owner.Icon;

            Assembly? assembly = Assembly.GetEntryAssembly();
            string name = assembly?.GetCustomAttribute<AssemblyProductAttribute>()?.Product
                ?? assembly?.GetName().Name
                ?? string.Empty;
            Title = "About " + name;
            product.Text = name;
            version.Text = "Version " + (assembly?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                ?? assembly?.GetName().Version?.ToString());
            copyright.Text = assembly?.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;

            link.NavigateUri = new(url);
            linkText.Text = url;
        }

        private void Link_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute hands the address to the default browser.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }

        private void Ok_Click(object sender, RoutedEventArgs e) => DialogResult = true;
    }
}
