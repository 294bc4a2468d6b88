using System.Linq;
using System.Threading.Tasks;
using Soft_Hub.Models.WebModels;

namespace Soft_Hub.Models.Classes
{
    /// <summary>
    /// Документация продукта для языка программирования
    /// </summary>
    public class AppLangClass
    {
        /// <summary>
        /// Название языка программирования
        /// </summary>
        public string ProgLangName { get; set; }

        /// <summary>
        /// Имя продукта
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Ссылка на документацию
        /// </summary>
        public string DocsLink { get; set; }

        /// <summary>
        /// Продукт
        /// </summary>
        public ProductClass Product { get; set; }

        /// <summary>
        /// Найти продукт по имени
        /// </summary>
        /// <returns></returns>
        internal async Task InitProduct()
        {
            var products = await ServerModel.GetProductsAsync();

            Product = products?.FirstOrDefault(x => x.Name == ProductName);
        }
    }
}
