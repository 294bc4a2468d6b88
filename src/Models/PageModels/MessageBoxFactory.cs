using System.Windows;

namespace Soft_Hub.Models.PageModels
{
    /// <summary>
    /// Сообщения пользователю
    /// </summary>
    internal static class MessageBoxFactory
    {
        /// <summary>
        /// Показать сообщение
        /// </summary>
        /// <param name="text">Текст сообщения</param>
        /// <param name="image">"info.png" - сведения, иначе ошибка</param>
        internal static void Show(string text, string image = "error.png")
        {
            MessageBoxImage icon = image == "info.png" ? MessageBoxImage.Information : MessageBoxImage.Error;

            MessageBox.Show(text, "Soft Hub", MessageBoxButton.OK, icon);
        }
    }
}
