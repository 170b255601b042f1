using System.Windows;

namespace pelvaNor {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application {
    }
}
