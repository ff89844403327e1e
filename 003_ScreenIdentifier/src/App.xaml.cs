using System.Windows;

namespace ScreenIdentifier
{
    public partial class App : Application
    {
    }
}
