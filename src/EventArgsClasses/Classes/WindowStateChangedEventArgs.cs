using System;
using System.Windows;

namespace Soft_Hub.EventArgsClasses.Classes
{
    /// <summary>
    /// Аргументы изменения состояния окна
    /// </summary>
    internal class WindowStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Новое состояние окна
        /// </summary>
        internal WindowState Parameter { get; }

        internal WindowStateChangedEventArgs(WindowState parameter)
        {
            Parameter = parameter;
        }
    }
}
