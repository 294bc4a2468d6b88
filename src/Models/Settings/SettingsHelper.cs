/*
 * Keeps the app's settings as a dynamic key/value map saved as JSON under the roaming AppData
 * folder. Loading depends on GlobalInfoHolder.IsSSLBroken: the static constructor loads at once if
 * the flag is already set, and otherwise waits for SSLBrokenChanged. After each load, a
 * null-valued folder, executable and version entry is ensured for every product the server lists.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Soft_Hub.Models.WebModels;

namespace Soft_Hub.Models.Settings
{
    internal static class SettingsHelper
    {
        private static IDictionary<string, object> currentSettings = null;
        internal static IDictionary<string, object> CurrentSettings
        {
            get => currentSettings;
            set
            {
                currentSettings = value;
                // Assigning the property raises SettingsChanged. LoadAndSet assigns before adding
                // the product keys, so listeners can see the map before those keys exist.
                SettingsChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        internal static event EventHandler<EventArgs> SettingsChanged = null;

        private static readonly string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
            + "\\SoftHubSettings\\";
        private static readonly string settingsPath = path + "settingsSoftHubDynamic.json";

        static SettingsHelper()
        {
            OnSSLBreakChange(null, EventArgs.Empty);

            Models.OtherModels.GlobalInfoHolder.SSLBrokenChanged += OnSSLBreakChange;
        }

        private static void OnSSLBreakChange(object sender, EventArgs args)
        {
            if (Models.OtherModels.GlobalInfoHolder.IsSSLBroken)
            {
                // Every change event that finds the flag true reloads the file and replaces
                // CurrentSettings; a change to false keeps the current map.
                LoadAndSet();
            }
        }

        /// <summary>
        /// async void, so callers cannot await the product-key expansion, which completes after the
        /// server replies.
        /// </summary>
        private static async void LoadAndSet()
        {
            if (File.Exists(settingsPath))
            {
                string json = File.ReadAllText(settingsPath);
                ExpandoObjectConverter converter = new ExpandoObjectConverter();

                // ExpandoObjectConverter also turns nested JSON objects into ExpandoObject
                // instances, so every level can be read as a dictionary.
                CurrentSettings = JsonConvert.DeserializeObject<ExpandoObject>(json, converter);

                await ExpandSettingsObject(CurrentSettings);
            }
            else
            {
                Directory.CreateDirectory(path);

                CurrentSettings = new ExpandoObject();
                await ExpandSettingsObject(CurrentSettings);

                // Only a freshly created file is written here. Product keys added to an existing
                // file reach disk only when SaveSettings is called later.
                SaveSettings();
            }
        }

        internal static void SaveSettings()
        {
            string json = System.Text.Json.JsonSerializer.Serialize(CurrentSettings);
            File.WriteAllText(settingsPath, json);
        }

        internal static async Task ExpandSettingsObject(IDictionary<string, object> expando)
        {
            var productsList = await ServerModel.GetProductsAsync();

            if (productsList != null)
            {
                foreach (var product in productsList)
                {
                    // For a product named Foo, this adds Foo_folder, Foo_exec_file and
                    // Foo_version.
                    AddProperty(expando, product.Name + "_folder", null);
                    AddProperty(expando, product.Name + "_exec_file", null);
                    AddProperty(expando, product.Name + "_version", null);
                }
            }
        }

        private static void AddProperty(IDictionary<string, object> expando, string propertyName, object propertyValue)
        {
            // Existing keys keep their stored values, so expanding a loaded file never overwrites
            // user settings.
            if (!expando.ContainsKey(propertyName))
            {
                expando.Add(propertyName, propertyValue);
            }
        }
    }
}
