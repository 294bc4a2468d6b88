using System.IO;
using System.Threading.Tasks;
using SharpCompress.Archives;
using SharpCompress.Archives.Rar;
using SharpCompress.Common;

namespace Soft_Hub.Models.Helpers
{
    /// <summary>
    /// Работа с файлами приложений
    /// </summary>
    internal static class CommonHelper
    {
        /// <summary>
        /// Распаковать архив RAR в папку и удалить его
        /// </summary>
        /// <param name="folder">Папка установки</param>
        /// <param name="fileName">Имя архива, дописываемое к папке</param>
        /// <returns></returns>
        internal static async Task UnRarFileAsync(string folder, string fileName)
        {
            string archivePath = folder + fileName;

            await Task.Run(() =>
            {
                using (var archive = RarArchive.Open(archivePath))
                {
                    archive.WriteToDirectory(folder, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                }

                File.Delete(archivePath);
            });
        }

        /// <summary>
        /// Удалить все файлы и папки внутри папки
        /// </summary>
        /// <param name="path">Папка</param>
        internal static void DeleteEverythingUnderDirectory(string path)
        {
            var directory = new DirectoryInfo(path);

            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }

            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                subDirectory.Delete(true);
            }
        }
    }
}
