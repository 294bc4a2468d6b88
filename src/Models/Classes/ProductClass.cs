using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Soft_Hub.Models.WebModels;

namespace Soft_Hub.Models.Classes
{
    /// <summary>
    /// Продукт, полученный с сервера
    /// </summary>
    public class ProductClass
    {
        /// <summary>
        /// Имя продукта (ключ в настройках)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public string TitleName { get; set; }

        /// <summary>
        /// Последняя версия
        /// </summary>
        public string LatestVersion { get; set; }

        /// <summary>
        /// Нужна ли лицензия (1 - да)
        /// </summary>
        public int LicenseRequired { get; set; }

        /// <summary>
        /// Устанавливается ли установщиком Windows (1 - да)
        /// </summary>
        public int Installable { get; set; }

        /// <summary>
        /// Путь исполняемого файла внутри папки установки, начинается с обратной косой черты
        /// </summary>
        public string ExecPath { get; set; }

        /// <summary>
        /// Ссылка на архив .rar
        /// </summary>
        public string DownloadLink { get; set; }

        /// <summary>
        /// Имя процесса запущенного продукта
        /// </summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// Ссылка на логотип
        /// </summary>
        public string ImageLink { get; set; }
    }

    /// <summary>
    /// Загрузка логотипа продукта. Newtonsoft reads the signature of every instance method of the
    /// classes it fills, so the method that names a WPF type stays outside ProductClass.
    /// </summary>
    internal static class ProductClassExtensions
    {
        /// <summary>
        /// Загрузить логотип
        /// </summary>
        /// <param name="product">Продукт</param>
        /// <returns></returns>
        internal static Task<BitmapImage> GetImage(this ProductClass product)
        {
            return WebHelper.DownloadImageAsync(product.ImageLink);
        }
    }
}
