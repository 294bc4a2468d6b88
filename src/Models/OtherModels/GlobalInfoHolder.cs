using System;

namespace Soft_Hub.Models.OtherModels
{
    /// <summary>
    /// Общие сведения о состоянии программы
    /// </summary>
    internal static class GlobalInfoHolder
    {
        private static bool isSSLBroken;

        /// <summary>
        /// Есть ли связь с сервером
        /// </summary>
        internal static bool HasInternetConnection { get; set; }

        /// <summary>
        /// Пройдена ли проверка связи при запуске; каждое изменение вызывает SSLBrokenChanged
        /// </summary>
        internal static bool IsSSLBroken
        {
            get { return isSSLBroken; }
            set
            {
                isSSLBroken = value;
                SSLBrokenChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Изменение IsSSLBroken
        /// </summary>
        internal static event EventHandler SSLBrokenChanged;
    }
}
