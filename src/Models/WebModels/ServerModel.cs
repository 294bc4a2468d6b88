using Soft_Hub.Models.Classes;
using Soft_Hub.Models.OtherModels;
using Soft_Hub.Models.Settings;
using Soft_Hub.Models.SecurityModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System;
using Newtonsoft.Json;

namespace Soft_Hub.Models.WebModels
{
    /// <summary>
    /// Класс для взаимодействия с сервером
    /// </summary>
    class ServerModel
    {
        // список програм
        private static List<ProductClass> products;

        // список баннеров
        private static List<AdClass> ads;

        // словарь доступных языков программирования
        private static List<ProgLangClass> progLangs;

        // словарь доступных локализаций
        private static List<AppLangClass> appLangs;

        /// <summary>
        /// Проверка ключа разработчика
        /// </summary>
        /// <param name="devKey">Ключ разработчика</param>
        /// <returns></returns>
        internal static async Task<bool> CheckDevKeyAsync(string devKey)
        {
            return await WebModel.CheckDevKeyAsync(devKey);
        }

        /// <summary>
        /// Получить список продуктов с сервера, ели они не были получены
        /// </summary>
        /// <returns></returns>
        internal static async Task<List<ProductClass>> GetProductsAsync()
        {
            // Products are fetched only once per run; a successful list is reused even if the
            // server later changes.
            if(products == null)
            {
                products = await WebModel.GetProductsAsync();
            }

            // доступ к интернету потерян, а продукты кэшированны
            if(products == null && !GlobalInfoHolder.HasInternetConnection)
            {
                // Every settings key containing "_folder" is taken as a cached product.
                var cachedAssets = SettingsHelper.CurrentSettings.Where(x => x.Key.Contains("_folder")).ToList();
                products = new List<ProductClass>();

                foreach (var cachedProperty in cachedAssets)
                {
                    string key = cachedProperty.Key;
                    // Removes the last seven characters, the length of "_folder", so a key such as
                    // "Editor_folder" yields "Editor". This assumes the suffix is at the end of
                    // the key.
                    string productName = key.Substring(0, key.Length - 7);
                    // Each cached product needs a matching "<name>_version" entry; if the entry is
                    // absent the indexer lookup fails.
                    // The offline list is stored in the cache, so later calls keep returning it
                    // even after the connection comes back.
                    products.Add(new ProductClass { Name = productName, TitleName = productName, LatestVersion = (string)SettingsHelper.CurrentSettings[productName + "_version"] });
                }
            }

            return products;
        }

        /// <summary>
        /// Получить список баннеров с сервера
        /// </summary>
        /// <returns></returns>
        internal static async Task<List<AdClass>> GetAdsAsync()
        {
            // As with products, a null answer is not cached, so the next call asks the server
            // again.
            if (ads == null)
            {
                ads = await WebModel.GetAdsAsync();
            }

            return ads;
        }

        /// <summary>
        /// Получить ассоциативный массив с доступными языками программирования по ключу
        /// </summary>
        /// <returns></returns>
        internal static async Task<List<ProgLangClass>> GetProgLangsAsync()
        {
            // Loaded once and then reused; a failed load returns null and is retried on the next
            // call.
            if (progLangs == null)
            {
                progLangs = await WebModel.GetProgLangsAsync();
            }
            
            return progLangs;
        }

        /// <summary>
        /// Получить ассоциативный массив с доступными локализациями для интерфейса программ по ключу
        /// </summary>
        /// <returns></returns>
        internal static async Task<List<AppLangClass>> GetAppLangsAsync()
        {
            // Loaded once and then reused; a failed load returns null and is retried on the next
            // call.
            if (appLangs == null)
            {
                appLangs = await WebModel.GetAppLangsAsync();
            }

            return appLangs;
        }

        /// <summary>
        /// Запросить обновление лога
        /// </summary>
        /// <returns></returns>
        internal static async Task<bool> UpdateLog()
        {
            return await WebModel.UpdateLog();
        }

        /// <summary>
        /// Проверить наличие лицензированного доступа к продукту
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        internal static async Task<bool> HasALicense(ProductClass product)
        {
            return await WebModel.HasALicense(product);
        }

        /// <summary>
        /// Получить количество групп доступных для активации в рамках логиниона текущего пользователя
        /// </summary>
        /// <param name="product">Текущий продукт</param>
        /// <returns></returns>
        internal static async Task<int?> GetGroupAmount(ProductClass product)
        {
            return await WebModel.GetGroupAmount(product);
        }

        /// <summary>
        /// Изменить текущую группу активации в рамках логиниона текущего пользователя
        /// </summary>
        /// <param name="product">Текущий продукт</param>
        /// <param name="newGroup">Новая группа активации</param>
        /// <returns></returns>
        internal static async Task<string> ChangeCurrentGroup(ProductClass product, int newGroup)
        {
            return await WebModel.ChangeCurrentGroup(product, newGroup);
        }

        /// <summary>
        /// Активировать лицензию
        /// </summary>
        /// <param name="product">Текущий продукт</param>
        /// <param name="key">Ключ для активации</param>
        /// <param name="userName">Имя пользователя</param>
        /// <returns></returns>
        internal static async Task<int?> Activate(ProductClass product, string key, string userName)
        {
            return await WebModel.Activate(product, key, userName);
        }

        /// <summary>
        /// Попробовать изменить ключ активации
        /// </summary>
        /// <param name="product">Текущий продукт</param>
        /// <param name="key">Новый ключ активации</param>
        /// <returns></returns>
        internal static async Task<bool> TryToUpdateKey(ProductClass product, string key)
        {
            return await WebModel.TryToUpdateKey(product, key);
        }

        /// <summary>
        /// Получить "род" на сервере
        /// </summary>
        /// <param name="product">Продукт, для которого запрашивается "род"</param>
        /// <param name="login">Логин "родителя"</param>
        /// <param name="password">Пароль "родителя"</param>
        /// <returns></returns>
        internal static async Task<string> TryToEnterParent(ProductClass product, string login, string password)
        {
            return await WebModel.TryToEnterParent(product, login, password);
        }

        /// <summary>
        /// Получить список всех возможных дочерних лицензий
        /// </summary>
        /// <param name="product">Текущий продукт</param>
        /// <param name="parentId">Идентификатор рода</param>
        /// <returns></returns>
        internal static async Task<List<LicenseClass>> GetAllChildrenFromParent(ProductClass product, string parentId)
        {
            return await WebModel.GetAllChildrenFromParent(product, parentId);
        }

        /// <summary>
        /// Получить количество групп для текущего родителя
        /// </summary>
        /// <param name="product">Продукт, для которого запрашивается количество</param>
        /// <param name="parentId">Идентификатор рода</param>
        /// <returns></returns>
        internal static async Task<int?> GetGroupAmountFromParent(ProductClass product, string parentId)
        {
            return await WebModel.GetGroupAmountFromParent(product, parentId);
        }

        /// <summary>
        /// Изменить группу (из под "рода")
        /// </summary>
        /// <param name="product">Текущий продукт</param>
        /// <param name="newGroup">Новая группа</param>
        /// <param name="parentId">Идентификатор рода</param>
        /// <returns></returns>
        internal static async Task<string> ChangeCurrentGroupFromParent(ProductClass product, int newGroup, string parentId)
        {
            return await WebModel.ChangeCurrentGroupFromParent(product, newGroup, parentId);
        }
    }
}
