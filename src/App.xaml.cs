using System.Reflection;
using System.Windows;

namespace Soft_Hub
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Версия программы
        /// </summary>
        internal static readonly string AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }
}
