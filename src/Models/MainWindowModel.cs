using Soft_Hub.Models.OtherModels;
using Soft_Hub.Models.Settings;
using Soft_Hub.Models.WebModels;
using Soft_Hub.Views.Pages;
using Soft_Hub.Views.Windows;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Soft_Hub.Models
{
    /// <summary>
    /// Класс для работы с данными, связанными с главным окном
    /// </summary>
    class MainWindowModel
    {
        /// <summary>
        /// Cached for the whole process, so the logo is downloaded at most once after a successful
        /// load.
        /// </summary>
        private static BitmapImage logoImage;

        /// <summary>
        /// Получить BitmapImage с логотимом
        /// </summary>
        /// <returns></returns>
        internal static async Task<BitmapImage> GetLogoImage()
        {
            // If the download returns null the field stays null and the next call tries again.
            if (logoImage == null)
            {
                var link = System.Configuration.ConfigurationManager.ConnectionStrings["UpdatesPath"].ConnectionString + "/Images/SoftHub/logo.png";

                logoImage = await WebHelper.DownloadImageAsync(link);
            }

            return logoImage;
        }

        /// <summary>
        /// Получить запасную кисть фона
        /// </summary>
        /// <returns></returns>
        internal static SolidColorBrush GetAlternativeBackground()
        {
            return new SolidColorBrush(Colors.DarkCyan);
        }
    }
}
