using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Soft_Hub.Models.WebModels;

namespace Soft_Hub.Models.Classes
{
    /// <summary>
    /// Язык программирования
    /// </summary>
    public class ProgLangClass
    {
        /// <summary>
        /// Название языка
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Ссылка на логотип
        /// </summary>
        public string ImageLink { get; set; }

        /// <summary>
        /// Получить документацию продуктов для этого языка
        /// </summary>
        /// <returns></returns>
        internal async Task<List<AppLangClass>> GetAppLangClasses()
        {
            var appLangs = await ServerModel.GetAppLangsAsync();

            if (appLangs == null)
            {
                return new List<AppLangClass>();
            }

            return appLangs.Where(x => x.ProgLangName == Name).ToList();
        }
    }
}
