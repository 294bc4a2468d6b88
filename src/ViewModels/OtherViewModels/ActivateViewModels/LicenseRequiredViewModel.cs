/*
 * Holds the product, activation key and user name for an activation form. Its command checks both
 * text fields, sends them to the server and turns the numeric reply into a message. On success it
 * raises AppActivated so the owner can react.
 */
using Soft_Hub.Models.Classes;
using Soft_Hub.Models.PageModels;
using Soft_Hub.Models.WebModels;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.ViewModels.Commands;
using System;
using System.Windows.Input;

namespace Soft_Hub.ViewModels.OtherViewModels.ActivateViewModels
{
    /// <summary>
    /// Модель представления для лицензирования
    /// </summary>
    class LicenseRequiredViewModel : BaseViewModel
    {
        private ProductClass currentProduct;
        private string activationKey;
        private string userName;

        /// <summary>
        /// Текущий продукт
        /// </summary>
        public ProductClass CurrentProduct
        {
            get
            {
                return currentProduct;
            }

            set
            {
                currentProduct = value;
                OnPropertyChanged(nameof(CurrentProduct));
            }
        }

        /// <summary>
        /// Ключ активации
        /// </summary>
        public string ActivationKey
        {
            get
            {
                return activationKey;
            }

            set
            {
                activationKey = value;
                OnPropertyChanged(nameof(ActivationKey));
            }
        }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        public string UserName
        {
            get
            {
                return userName;
            }

            set
            {
                userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        /// <summary>
        /// Обработчик активации приложения
        /// </summary>
        internal event EventHandler<EventArgs> AppActivated;

        /// <summary>
        /// Команда активации
        /// </summary>
        public ICommand ActivateCommand { get; set; }

        /// <summary>
        /// Обработка команды активации
        /// </summary>
        /// <param name="parameter"></param>
        private async void OnActivateCommand(object parameter)
        {
            // A null or empty key stops the command before any server call, and the user name is
            // checked only after the key passes.
            if (string.IsNullOrEmpty(ActivationKey))
            {
                MessageBoxFactory.Show("Пустой ключ активации");
                return;
            }

            if (string.IsNullOrEmpty(UserName))
            {
                MessageBoxFactory.Show("Пустое имя пользователя");
                return;
            }

            // получение ответа по ключу
            var answer = await ServerModel.Activate(CurrentProduct, ActivationKey, UserName);

            // ответ от сервера не получен
            if (!answer.HasValue)
            {
                MessageBoxFactory.Show("Не удалось получить ответ сервера");
                return;
            }

            if (answer.HasValue)
            {
                // The codes -1, -2 and -3 each show their own message and stop. Any other value,
                // for example 0 or 5, falls through to the success path.
                switch (answer.Value)
                {
                    // неверный ключ
                    case -1:
                        MessageBoxFactory.Show("Неверный ключ");
                        return;

                    // лицензия уже использована
                    case -2:
                        MessageBoxFactory.Show("Лицензия уже использована");
                        return;

                    // внутренняя ошибка сервера
                    case -3:
                        MessageBoxFactory.Show("Внутренняя ошибка сервера");
                        return;
                }
            }

            // приложение лицензированно
            MessageBoxFactory.Show("Приложение лицензировано", "info.png");

            // вызов события активации
            AppActivated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Представление модели разметки для лицензирования
        /// </summary>
        /// <param name="product">Текущий продукт</param>
        public LicenseRequiredViewModel(ProductClass product)
        {
            // ActivateCommand has a public setter, so it can be replaced after construction.
            ActivateCommand = new DelegateCommand(OnActivateCommand);
            this.CurrentProduct = product;
        }
    }
}
