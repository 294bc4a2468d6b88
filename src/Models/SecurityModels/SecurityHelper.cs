/*
 * Derives a per-machine identifier and looks up the caller's city. InitIdentifier reads serial
 * numbers from three WMI classes (baseboard, BIOS, operating system), concatenates them, hashes
 * the result with SHA-1 and stores the hex digest in Identifier. Other code sends that identifier
 * with license and log requests. GetCity asks the IpData service for the location of the current
 * public address.
 */
using System;
using System.Linq;
using System.Management;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Soft_Hub.Models.Logger;

namespace Soft_Hub.Models.SecurityModels
{
    internal class SecurityHelper
    {
        /// <summary>
        /// Holds the identifier as a SecureString; the Identifier property converts to and from
        /// plain text through NetworkCredential on every get and set.
        /// </summary>
        private static SecureString securedId;
        public static string Identifier
        {
            get => (new NetworkCredential("", securedId)).Password;
            set => securedId = (new NetworkCredential("", value)).SecurePassword;
        }

        /// <summary>
        /// Runs the WMI queries on a pool thread. Callers should await it before reading
        /// Identifier, because the value is assigned only at the very end.
        /// </summary>
        public static async Task InitIdentifier()
        {
            //Async because is long operation
            await Task.Run(() =>
            {
                // Each of the three query blocks appends at most one serial, from the first
                // returned object, and has its own try. A failing query therefore leaves the other
                // blocks' serials in place. A null SerialNumber makes ToString throw, so that
                // block adds nothing.
                string concatStr = string.Empty;

                try
                {
                    var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard");
                    var collection = searcher.Get();
                    foreach (var obj in collection)
                    {
                        concatStr += obj.Properties["SerialNumber"].Value.ToString()
                            .Trim() ?? string.Empty;
                        break;
                    }
                }
                catch (Exception e)
                {
                    // Log writes are marshalled to the application dispatcher because this code
                    // runs inside Task.Run.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        InsideLoggerHolder.NewLogText = $"Error: {e}\n");
                }

                try
                {
                    var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");
                    var collection = searcher.Get();
                    foreach (var obj in collection)
                    {
                        concatStr += obj.Properties["SerialNumber"].Value.ToString()
                            .Trim() ?? string.Empty;
                        break;
                    }
                }
                catch (Exception e)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        InsideLoggerHolder.NewLogText = $"Error: {e}\n");
                }

                try
                {
                    var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
                    var collection = searcher.Get();
                    foreach (var obj in collection)
                    {
                        concatStr += obj.Properties["SerialNumber"].Value.ToString()
                            .Trim() ?? string.Empty;
                        break;
                    }
                }
                catch (Exception e)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        InsideLoggerHolder.NewLogText = $"Error: {e}\n");
                }

                try
                {
                    // Only the lengths of the gathered text and the identifier are logged, never
                    // their contents.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        InsideLoggerHolder.NewLogText = $"Out: | {concatStr.Length} chars |\n");

                    var sha1 = SHA1.Create();
                    // SHA-1 produces 20 bytes, each written as two lowercase hex digits, so
                    // Identifier is 40 characters. The same serials always produce the same value.
                    Identifier = string.Join("", sha1
                        .ComputeHash(Encoding.UTF8.GetBytes(concatStr))
                        .Select(b => b.ToString("x2")));

                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        InsideLoggerHolder.NewLogText = $"Id: | {Identifier.Length} chars |\n");
                }
                catch (Exception e)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        InsideLoggerHolder.NewLogText = $"Error: {e}\n");
                }
            });
        }

        public static async Task<string> GetCity()
        {
            try
            {
                // The API key is read from the IpDataKey connection string in the application
                // config; a missing entry throws here and is caught below.
                var ipdata = new IpData.IpDataClient(System.Configuration.ConfigurationManager.ConnectionStrings["IpDataKey"].ConnectionString);
                var data = await ipdata.Lookup();

                return data.City;
            }
            catch (Exception e)
            {
                InsideLoggerHolder.NewLogText = $"Error while getting city info: \n";
                InsideLoggerHolder.NewLogText = $"{e}\n";
            }

            // Any failure, including no network, returns the literal "Unknown", so callers get
            // that text instead of an exception.
            return "Unknown";
        }
    }
}
