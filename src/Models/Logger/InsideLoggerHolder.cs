using System;

namespace Soft_Hub.Models.Logger
{
    /// <summary>
    /// Внутренний лог программы
    /// </summary>
    internal static class InsideLoggerHolder
    {
        private static string logText = string.Empty;

        /// <summary>
        /// Весь текст лога
        /// </summary>
        internal static string LogText
        {
            get { return logText; }
        }

        /// <summary>
        /// Добавить запись в лог
        /// </summary>
        internal static string NewLogText
        {
            set
            {
                logText += value + Environment.NewLine;
                PropertyChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Изменение текста лога
        /// </summary>
        internal static event EventHandler PropertyChanged;
    }
}
