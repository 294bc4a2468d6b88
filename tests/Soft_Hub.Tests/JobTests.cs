using System.Collections.Specialized;
using System.Dynamic;
using System.Reflection;
using System.Text.Json;
using Soft_Hub.Models.Classes;
using Soft_Hub.Models.Helpers;
using Soft_Hub.Models.OtherModels;
using Soft_Hub.Models.SecurityModels;
using Soft_Hub.Models.Settings;
using Soft_Hub.Models.WebModels;
using Xunit;

namespace Soft_Hub.Tests
{
    /// <summary>
    /// One test a job of the program, through its model layer against the server stand-in.
    /// </summary>
    [Collection("Server")]
    public class JobTests
    {
        private readonly ServerFixture fixture;

        public JobTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void Start_ReachesTheServerAndPostsNothingOffline()
        {
            // Checks that the server answers first, so the null below can be put down to the
            // offline flag alone.
            Assert.True(WebHelper.WaitForSSLBreak());

            GlobalInfoHolder.HasInternetConnection = false;
            try
            {
                var values = new NameValueCollection { { "SecretKey", WebHelper.SecretKey }, { "Method", "GetProducts" } };
                // A valid request with the right secret key is still expected to give null while
                // HasInternetConnection is false.
                Assert.Null(WebHelper.PostAsync(WebModel.FIRST_PATH_PART + "/Php/db.php", values).Result);
            }
            finally
            {
                GlobalInfoHolder.HasInternetConnection = true;
            }
        }

        [Fact]
        public async Task AppsList_GivesTheServersProducts()
        {
            var products = await ServerModel.GetProductsAsync();

            Assert.Equal(new[] { "CodeEditor", "ModelStudio", "DriverPack" }, products.Select(p => p.Name));
            var licensed = products[1];
            // Compared as one tuple so that a failure shows all five fields of the licensed
            // product together.
            Assert.Equal(("Model Studio", "2.0.1", 1, 0, "\\ModelStudio.cmd"),
                (licensed.TitleName, licensed.LatestVersion, licensed.LicenseRequired, licensed.Installable, licensed.ExecPath));
            Assert.Equal(1, products[2].Installable);
        }

        [Fact]
        public async Task AppsList_OfflineIsBuiltFromTheSettingsFolderKeys()
        {
            // Empties the private static products cache by reflection so GetProductsAsync builds
            // the list anew instead of returning what an earlier test loaded; it is emptied again
            // in finally so later tests fetch from the server.
            FieldInfo cache = typeof(ServerModel).GetField("products", BindingFlags.NonPublic | BindingFlags.Static);
            cache.SetValue(null, null);
            GlobalInfoHolder.HasInternetConnection = false;
            try
            {
                // The offline list is expected to come from settings keys named <name>_folder,
                // <name>_exec_file and <name>_version: here the one name Editor gives one product
                // whose TitleName is that name and whose LatestVersion is the _version value.
                IDictionary<string, object> settings = new ExpandoObject();
                settings["Editor_folder"] = "/apps/Editor";
                settings["Editor_exec_file"] = "/apps/Editor/Editor.exe";
                settings["Editor_version"] = "1.1";
                SettingsHelper.CurrentSettings = settings;

                var product = Assert.Single(await ServerModel.GetProductsAsync());
                Assert.Equal(("Editor", "Editor", "1.1"), (product.Name, product.TitleName, product.LatestVersion));
            }
            finally
            {
                cache.SetValue(null, null);
                GlobalInfoHolder.HasInternetConnection = true;
            }
        }

        [Fact]
        public async Task Install_DownloadsUnpacksRecordsAndUninstalls()
        {
            var products = await ServerModel.GetProductsAsync();
            var product = products.First(p => p.Name == "CodeEditor");
            // Installs under the fixture's temporary folder, which the fixture's Dispose deletes.
            string installFolder = Path.Combine(fixture.TempFolder, "Apps", product.Name);
            Directory.CreateDirectory(installFolder);

            var progress = new List<int>();
            var downloader = new DownloadHelper();
            // Progress events can arrive on other threads, so the list is locked here and again
            // where it is read below.
            downloader.DownloadProgressChanged += (sender, args) => { lock (progress) progress.Add(args.ProgressPercentage); };
            await downloader.InstallAppAsync(product.DownloadLink, installFolder + "\\downloadedFromSoftHub.rar");
            await CommonHelper.UnRarFileAsync(installFolder, "\\downloadedFromSoftHub.rar");

            // Waits up to five seconds for a report of 100 rather than checking at once, since
            // reports can still arrive after the awaits return.
            Assert.True(SpinWait.SpinUntil(() => { lock (progress) return progress.Contains(100); }, TimeSpan.FromSeconds(5)));
            // ExecPath starts with a backslash, as in the licensed product's "\\ModelStudio.cmd",
            // so it is trimmed before joining it under the install folder.
            Assert.True(File.Exists(Path.Combine(installFolder, product.ExecPath.TrimStart('\\'))));
            Assert.False(File.Exists(installFolder + "\\downloadedFromSoftHub.rar"));

            // Starts from empty settings so that ExpandSettingsObject alone decides which keys
            // exist before this product's exec path is set and saved.
            SettingsHelper.CurrentSettings = new ExpandoObject();
            await SettingsHelper.ExpandSettingsObject(SettingsHelper.CurrentSettings);
            SettingsHelper.CurrentSettings[product.Name + "_exec_file"] = installFolder + product.ExecPath;
            SettingsHelper.SaveSettings();

            string settingsFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SoftHubSettings\\settingsSoftHubDynamic.json";
            var saved = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(settingsFile));
            // The saved file must hold exactly the three keys _folder, _exec_file and _version for
            // each product from the server; both key lists are sorted so their order does not
            // matter.
            Assert.Equal(products.SelectMany(p => new[] { p.Name + "_folder", p.Name + "_exec_file", p.Name + "_version" }).OrderBy(k => k), saved.Keys.OrderBy(k => k));
            Assert.Equal(installFolder + product.ExecPath, saved[product.Name + "_exec_file"]);

            CommonHelper.DeleteEverythingUnderDirectory(installFolder);
            Assert.Empty(Directory.EnumerateFileSystemEntries(installFolder));
        }

        [Fact]
        public async Task Documentation_LinksEachLanguagesEntriesToTheirProducts()
        {
            var csharp = (await ServerModel.GetProgLangsAsync()).First(l => l.Name == "C#");

            var appLangs = await csharp.GetAppLangClasses();
            foreach (AppLangClass appLang in appLangs)
            {
                // Each entry's Product is read below only after InitProduct has been awaited for
                // that entry.
                await appLang.InitProduct();
            }

            Assert.Equal(new[] { "Code Editor", "Model Studio" }, appLangs.Select(a => a.Product.TitleName));
            Assert.All(appLangs, a => Assert.EndsWith(".html", a.DocsLink));
        }

        [Fact]
        public async Task AdditionalApps_GivesTheServersAds()
        {
            var ads = await ServerModel.GetAdsAsync();

            Assert.Equal(new[] { "Screen Recorder", "Backup Tool" }, ads.Select(a => a.Name));
            Assert.All(ads, a => Assert.StartsWith("http://localhost:5000/SoftHub/", a.Link));
        }

        [Fact]
        public async Task Licences_AreRefusedByTheLicenceServer()
        {
            var product = (await ServerModel.GetProductsAsync()).First(p => p.LicenseRequired == 1);

            Assert.False(await ServerModel.HasALicense(product));
            Assert.Equal(-2, await ServerModel.GetGroupAmount(product));
            Assert.Empty(await ServerModel.GetAllChildrenFromParent(product, SecurityHelper.Identifier));
            Assert.False(await ServerModel.TryToUpdateKey(product, "CHILD-KEY"));
        }

        [Fact]
        public async Task DevPage_OpensOnlyForTheServersKey()
        {
            string appsettings = File.ReadAllText(Path.Combine(ServerFixture.Root, "stubs", "Server", "appsettings.json"));
            string devKey = JsonDocument.Parse(appsettings).RootElement.GetProperty("DevKey").GetString();

            Assert.True(await ServerModel.CheckDevKeyAsync(devKey));
            Assert.False(await ServerModel.CheckDevKeyAsync(devKey + "-wrong"));
        }

        [Fact]
        public async Task RefusedSecretKey_LeavesEveryListNull()
        {
            string secretKey = WebHelper.SecretKey;
            // Any key other than the server's makes db.php answer with text instead of JSON, and
            // each list is then expected to be null.
            WebHelper.SecretKey = "not-the-servers-key";
            try
            {
                Assert.Null(await WebModel.GetProductsAsync());
                Assert.Null(await WebModel.GetAdsAsync());
                Assert.Null(await WebModel.GetProgLangsAsync());
                Assert.Null(await WebModel.GetAppLangsAsync());
            }
            finally
            {
                WebHelper.SecretKey = secretKey;
            }
        }
    }
}
