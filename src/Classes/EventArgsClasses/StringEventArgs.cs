using System;

namespace Soft_Hub.Classes.EventArgsClasses
{
    /// <summary>
    /// Аргументы события с одним параметром
    /// </summary>
    internal class StringEventArgs : EventArgs
    {
        /// <summary>
        /// Параметр события
        /// </summary>
        internal string Parameter { get; }

        internal StringEventArgs(string parameter)
        {
            Parameter = parameter;
        }
    }
}
