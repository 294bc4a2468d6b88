using System.ComponentModel;

namespace Soft_Hub.ViewModels.Base
{
    /// <summary>
    /// Базовая модель представления с уведомлением об изменении свойств
    /// </summary>
    internal class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Сообщить об изменении свойства
        /// </summary>
        /// <param name="propertyName">Имя свойства</param>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
