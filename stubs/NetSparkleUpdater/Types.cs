// Stand-in for the NetSparkleUpdater library, which no package registry here serves:
// the small types that SparkleUpdater is set up with.
using System;
using System.Diagnostics;

namespace NetSparkleUpdater.Enums
{
    /// <summary>
    /// How strictly downloads are checked
    /// </summary>
    public enum SecurityMode
    {
        /// <summary>
        /// Downloads are not checked
        /// </summary>
        Unsafe
    }
}

namespace NetSparkleUpdater.Interfaces
{
    /// <summary>
    /// Checks the signatures of downloads
    /// </summary>
    public interface ISignatureVerifier
    {
    }
}

namespace NetSparkleUpdater.SignatureVerifiers
{
    using NetSparkleUpdater.Enums;
    using NetSparkleUpdater.Interfaces;

    /// <summary>
    /// Ed25519 signature checker; in Unsafe mode it checks nothing
    /// </summary>
    public class Ed25519Checker : ISignatureVerifier
    {
        public Ed25519Checker(SecurityMode mode)
        {
        }
    }
}

namespace NetSparkleUpdater.UI.WPF
{
    /// <summary>
    /// Settings of the update prompt
    /// </summary>
    public class UIFactory
    {
        public bool HideReleaseNotes { get; set; }
        public bool HideRemindMeLaterButton { get; set; }
        public bool HideSkipButton { get; set; }
    }
}

namespace NetSparkleUpdater
{
    /// <summary>
    /// Writes the updater's messages
    /// </summary>
    public class LogWriter
    {
        private readonly bool printDiagnosticToConsole;

        public LogWriter(bool printDiagnosticToConsole)
        {
            this.printDiagnosticToConsole = printDiagnosticToConsole;
        }

        /// <summary>
        /// Writes one message to the debug output, and to the console when asked to
        /// </summary>
        public void PrintMessage(string message)
        {
            string line = "netsparkle: " + message;
            Debug.WriteLine(line);
            if (printDiagnosticToConsole)
            {
                Console.WriteLine(line);
            }
        }
    }
}
