/*
 * Wraps WebClient calls for the rest of the app: form posts to the server, image and installer
 * downloads, and connectivity and certificate checks. PostAsync is the shared channel for
 * WebModel's requests and returns null instead of throwing. InstallAppAsync stores its target
 * panel in an instance field so the progress handler can update that panel's text and bar during
 * the download.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Soft_Hub.Models.Logger;
using Soft_Hub.Models.OtherModels;

namespace Soft_Hub.Models.WebModels
{
    internal class WebHelper
    {
        /// <summary>
        /// Read from the SecretKey connection string when the class is first used; WebModel sends
        /// it with every db.php request.
        /// </summary>
        internal static string SecretKey = 
            System.Configuration.ConfigurationManager.ConnectionStrings["SecretKey"].ConnectionString;

        /// <summary>
        /// Set on each InstallAppAsync call. A second install started on the same instance sends
        /// the first download's progress to the new panel.
        /// </summary>
        private StackPanel currentInstallSP;

        public static async Task<BitmapImage> DownloadImageAsync(string link)
        {
            try
            {
                byte[] imgBytes;
                using (WebClient client = new WebClient())
                    imgBytes = await client.DownloadDataTaskAsync(link);
                MemoryStream ms = new MemoryStream(imgBytes);

                BitmapImage image = new BitmapImage();
                ms.Seek(0, SeekOrigin.Begin);
                image.BeginInit();
                // OnLoad makes the image decode the whole stream during EndInit, so the returned
                // image no longer depends on the stream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();

                return image;
            }
            catch (Exception e)
            {
                InsideLoggerHolder.NewLogText =
                    $"Exception while downloading image from link: {link}, the exception:";
                InsideLoggerHolder.NewLogText = $"{e}";
            }

            // Reached on any download or decode failure, after the link and the exception are
            // logged.
            return null;
        }

        //Only certificates that pass the platform's validation are accepted
        public static void InitiateSSLTrust()
        {
            try
            {
                // The callback applies process-wide to ServicePointManager connections and accepts
                // a certificate only when no policy errors were reported.
                ServicePointManager.ServerCertificateValidationCallback =
                    (sender, certificate, chain, sslPolicyErrors) =>
                        sslPolicyErrors == SslPolicyErrors.None;
            }
            catch (Exception e)
            {
                InsideLoggerHolder.NewLogText = $"Error while breaking ssl";
                InsideLoggerHolder.NewLogText = $"{e}";
            }
        }

        public static bool WaitForSSLBreak()
        {
            // Blocks the calling thread. Each failed test download sleeps 100 ms. The eleventh
            // failure raises iteration to 11, which exceeds 10, so the method returns false after
            // about 1.1 s of sleeping plus request time. The first successful download returns
            // true.
            int iteration = 0;

            while (true)
            {
                try
                {
                    using (WebClient wc = new WebClient())
                    {
                        // The test file is saved in the temp folder as test.txt and overwritten on
                        // each attempt.
                        wc.DownloadFile(WebModel.FIRST_PATH_PART + "/Apps/test.txt", 
                            Path.GetTempPath() + "test.txt");
                    }
                }
                catch (Exception e)
                {
                    InsideLoggerHolder.NewLogText = $"Waiting for ssl break, iteration: {iteration} Error: ";
                    InsideLoggerHolder.NewLogText = $"{e}";

                    System.Threading.Thread.Sleep(100);
                    iteration++;

                    //The timeout for ssl break is 1 sec
                    if (iteration > 10)
                    {
                        return false;
                    }

                    continue;
                }

                break;
            }

            return true;
        }
        public static bool CheckForInternetConnection()
        {
            try
            {
                // Any exception, including a DNS failure or a timeout, is reported as no
                // connection.
                using (WebClient client = new WebClient())
                using (client.OpenRead("http://www.google.com"))
                    return true;
            }
            catch
            {
                return false;
            }
        }

        public static async Task<string> PostAsync(string uri, System.Collections.Specialized.NameValueCollection pairs)
        {
            // Returns null without sending anything when GlobalInfoHolder reports no connection,
            // and also on any exception, so callers treat null as "no answer".
            if (GlobalInfoHolder.HasInternetConnection)
            {
                try
                {
                    byte[] response = null;
                    using (WebClient client = new WebClient())
                    {
                        response = await client.UploadValuesTaskAsync(new Uri(uri), pairs);
                    }

                    // Encoding.Default takes its code page from the runtime and system, not from
                    // the response headers.
                    return System.Text.Encoding.Default.GetString(response);
                }
                catch (Exception e)
                {
                    InsideLoggerHolder.NewLogText = $"Exception while posting request:";
                    InsideLoggerHolder.NewLogText = $"{e}";
                }
            }

            return null;
        }

        public async Task InstallAppAsync(string downloadLink, string outFile, StackPanel installSP)
        {
            currentInstallSP = installSP;
            using (var client = new WebClient())
            {
                // WebClient raises progress events on the synchronization context captured when
                // the download starts, so starting it from the UI thread lets the handler update
                // controls.
                client.DownloadProgressChanged += OnDownloadProgressChanged;
                await client.DownloadFileTaskAsync(new Uri(downloadLink), outFile);
            }
        }

        private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // The panel must hold a TextBlock at index 0 and a ProgressBar at index 1. Any other
            // type makes the as-cast null and the assignment throw. Percentage runs from 0 to 100.
            int percentage = e.ProgressPercentage;

            (currentInstallSP.Children[0] as TextBlock).Text = percentage.ToString();
            (currentInstallSP.Children[1] as ProgressBar).Value = percentage;
        }
    }
}
