using System;
using System.Net;
using System.Threading.Tasks;

namespace Soft_Hub.Models.Helpers
{
    /// <summary>
    /// Загрузка архива приложения
    /// </summary>
    internal class DownloadHelper
    {
        /// <summary>
        /// Ход загрузки
        /// </summary>
        internal event DownloadProgressChangedEventHandler DownloadProgressChanged;

        /// <summary>
        /// Загрузить файл
        /// </summary>
        /// <param name="downloadLink">Ссылка на файл</param>
        /// <param name="outFile">Путь сохранения</param>
        /// <returns></returns>
        internal async Task InstallAppAsync(string downloadLink, string outFile)
        {
            using (var client = new WebClient())
            {
                client.DownloadProgressChanged += (sender, args) => DownloadProgressChanged?.Invoke(sender, args);
                await client.DownloadFileTaskAsync(new Uri(downloadLink), outFile);
            }
        }
    }
}
