using System;

namespace Soft_Hub.Models.Helpers
{
    /// <summary>
    /// Счетчик выполняющихся загрузок
    /// </summary>
    internal static class WaiterHelper
    {
        private static int waitersCount;

        /// <summary>
        /// Изменение числа загрузок
        /// </summary>
        internal static event EventHandler CollectionChanged;

        /// <summary>
        /// Загрузка началась
        /// </summary>
        internal static void AddWaiter()
        {
            waitersCount++;
            CollectionChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Загрузка закончилась
        /// </summary>
        internal static void RemoveWaiter()
        {
            waitersCount--;
            CollectionChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Все ли загрузки закончены
        /// </summary>
        /// <returns></returns>
        internal static bool GetWaiterStatus()
        {
            return waitersCount == 0;
        }
    }
}
