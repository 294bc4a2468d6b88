using System;
using System.Windows.Input;
using Soft_Hub.Models.Classes;
using Soft_Hub.Models.PageModels;
using Soft_Hub.Models.WebModels;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.ViewModels.Commands;

namespace Soft_Hub.ViewModels.OtherViewModels.ActivateViewModels
{
    /// <summary>
    /// Модель представления дочерней лицензии
    /// </summary>
    class LicenseControlViewModel : BaseViewModel
    {
        private readonly ProductClass currentProduct;
        private LicenseClass currentLicenseClass;
        private bool takeKeyButtonEnabled;

        /// <summary>
        /// Лицензия
        /// </summary>
        public LicenseClass CurrentLicenseClass
        {
            get { return currentLicenseClass; }
            set
            {
                currentLicenseClass = value;
                OnPropertyChanged(nameof(CurrentLicenseClass));
            }
        }

        /// <summary>
        /// Доступна ли кнопка "забрать ключ" ("родитель" - другой компьютер)
        /// </summary>
        public bool TakeKeyButtonEnabled
        {
            get { return takeKeyButtonEnabled; }
            set
            {
                takeKeyButtonEnabled = value;
                OnPropertyChanged(nameof(TakeKeyButtonEnabled));
            }
        }

        /// <summary>
        /// Ключ лицензии обновлен
        /// </summary>
        internal event EventHandler<EventArgs> LicenseUpdated;

        /// <summary>
        /// Команда переноса ключа на этот компьютер
        /// </summary>
        public ICommand TakeKeyCommand { get; }

        /// <summary>
        /// Обработка команды переноса ключа
        /// </summary>
        /// <param name="parameter"></param>
        private async void OnTakeKeyCommand(object parameter)
        {
            if (await ServerModel.TryToUpdateKey(currentProduct, CurrentLicenseClass.Key))
            {
                MessageBoxFactory.Show("Ключ перенесен на этот компьютер", "info.png");
                LicenseUpdated?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                MessageBoxFactory.Show("Не удалось перенести ключ");
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="license">Лицензия</param>
        /// <param name="canTakeKey">"Родитель" - другой компьютер</param>
        /// <param name="product">Текущий продукт</param>
        internal LicenseControlViewModel(LicenseClass license, bool canTakeKey, ProductClass product)
        {
            currentProduct = product;
            CurrentLicenseClass = license;
            TakeKeyButtonEnabled = canTakeKey;
            TakeKeyCommand = new DelegateCommand(OnTakeKeyCommand);
        }
    }
}
