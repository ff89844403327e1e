using System.Windows;

namespace JToolExample;

public partial class App : Application
{
}
