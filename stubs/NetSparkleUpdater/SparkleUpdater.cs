// Stand-in for the NetSparkleUpdater library, which no package registry here serves.
// It reads an appcast (RSS items whose enclosure carries sparkle:version and url), compares the
// newest version with the running program's, and when newer asks the user, downloads the
// installer and starts it; then it checks again once a day.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using NetSparkleUpdater.Interfaces;
using NetSparkleUpdater.UI.WPF;

namespace NetSparkleUpdater
{
    /// <summary>
    /// Checks the appcast for a newer version of the running program and installs it
    /// </summary>
    public class SparkleUpdater
    {
        private static readonly XNamespace sparkle = "http://www.andymatuschak.org/xml-namespaces/sparkle";

        private readonly string appcastUrl;
        private Dispatcher uiDispatcher;
        private static Timer loopTimer;

        public UIFactory UIFactory { get; set; }
        public bool RelaunchAfterUpdate { get; set; }
        public string CustomInstallerArguments { get; set; }
        public bool ShowsUIOnMainThread { get; set; }
        public LogWriter LogWriter { get; set; } = new LogWriter(false);

        public SparkleUpdater(string appcastUrl, ISignatureVerifier signatureVerifier)
        {
            this.appcastUrl = appcastUrl;
        }

        /// <summary>
        /// Starts the daily check, the first one at once when asked to
        /// </summary>
        /// <param name="doInitialCheck">Check at once</param>
        /// <param name="forceInitialCheck">Check at once even if checked lately; this stand-in keeps no time of the last check</param>
        public void StartLoop(bool doInitialCheck, bool forceInitialCheck)
        {
            uiDispatcher = Dispatcher.CurrentDispatcher;
            TimeSpan day = TimeSpan.FromDays(1);
            loopTimer = new Timer(state => CheckForUpdates(), null, doInitialCheck ? TimeSpan.Zero : day, day);
        }

        private void CheckForUpdates()
        {
            try
            {
                string appcast;
                using (var client = new WebClient())
                {
                    appcast = client.DownloadString(appcastUrl);
                }

                var newest = XDocument.Parse(appcast).Descendants("item")
                    .Select(item => item.Element("enclosure"))
                    .Where(enclosure => enclosure != null)
                    .Select(enclosure => new
                    {
                        Version = Version.Parse((string)enclosure.Attribute(sparkle + "version")),
                        Url = (string)enclosure.Attribute("url"),
                    })
                    .OrderByDescending(update => update.Version)
                    .FirstOrDefault();

                Version current = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
                if (newest == null || newest.Version <= current)
                {
                    LogWriter.PrintMessage($"No update: running {current}, newest {newest?.Version}");
                    return;
                }

                LogWriter.PrintMessage($"Update found: {newest.Version}");
                if (Ask($"Доступна новая версия {newest.Version}. Установить?"))
                {
                    string installer = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(newest.Url).LocalPath));
                    using (var client = new WebClient())
                    {
                        client.DownloadFile(newest.Url, installer);
                    }

                    LogWriter.PrintMessage($"Starting installer {installer}");
                    Process.Start(installer, CustomInstallerArguments ?? string.Empty);
                }
            }
            catch (Exception e)
            {
                LogWriter.PrintMessage($"Update check failed: {e}");
            }
        }

        private bool Ask(string question)
        {
            Func<bool> ask = () => MessageBox.Show(question, "Обновление", MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            return ShowsUIOnMainThread ? uiDispatcher.Invoke(ask) : ask();
        }
    }
}
