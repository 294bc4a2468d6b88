using System.Diagnostics;
using Soft_Hub.Models.OtherModels;
using Soft_Hub.Models.WebModels;
using Xunit;

// ServerModel and the helpers keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Soft_Hub.Tests
{
    /// <summary>
    /// Starts the server stand-in from the solution's build, points the program's config and settings
    /// folder at this run, and connects as the program does at start.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly Process server;

        internal static string Root { get; } = FindRoot();

        internal string TempFolder { get; } = Directory.CreateTempSubdirectory("softhub-tests").FullName;

        public ServerFixture()
        {
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", Path.Combine(AppContext.BaseDirectory, "Soft_Hub.exe.config"));
            // On Unix, .NET takes SpecialFolder.ApplicationData from XDG_CONFIG_HOME, so the
            // settings file the tests read lands in the temporary folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(TempFolder, "config"));

            // For a base directory such as .../bin/Debug/net10.0/ the trimmed path's parent is
            // Debug, so the server is taken from the same build configuration.
            string configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;
            string serverDll = Path.Combine(Root, "stubs", "Server", "bin", configuration, "net10.0", "Server.dll");
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{serverDll}\"") { UseShellExecute = false });

            using (var client = new HttpClient())
            {
                // Attempts 0 to 149 that fail wait 200 ms each, about 30 seconds in all; a failure
                // on attempt 150 is not caught and fails the fixture.
                for (int attempt = 0; ; attempt++)
                {
                    try
                    {
                        client.GetStringAsync("http://localhost:5000/SoftHub/Apps/test.txt").Wait();
                        break;
                    }
                    catch (AggregateException) when (attempt < 150)
                    {
                        Thread.Sleep(200);
                    }
                }
            }

            GlobalInfoHolder.HasInternetConnection = WebHelper.WaitForSSLBreak();
        }

        public void Dispose()
        {
            // Kills the whole process tree, the dotnet host and any child processes it started.
            server.Kill(true);
            server.Dispose();
            Directory.Delete(TempFolder, true);
        }

        private static string FindRoot()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test output folder until it finds the folder holding the solution
            // file.
            while (!File.Exists(Path.Combine(folder.FullName, "Soft_Hub.slnx")))
            {
                folder = folder.Parent;
            }

            return folder.FullName;
        }
    }

    /// <summary>
    /// Ties the Server collection to one shared ServerFixture for every test class that names it.
    /// </summary>
    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
