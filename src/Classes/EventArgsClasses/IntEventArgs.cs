using System;

namespace Soft_Hub.Classes.EventArgsClasses
{
    /// <summary>
    /// Аргументы события с одним параметром
    /// </summary>
    internal class IntEventArgs : EventArgs
    {
        /// <summary>
        /// Параметр события
        /// </summary>
        internal int Parameter { get; }

        internal IntEventArgs(int parameter)
        {
            Parameter = parameter;
        }
    }
}
