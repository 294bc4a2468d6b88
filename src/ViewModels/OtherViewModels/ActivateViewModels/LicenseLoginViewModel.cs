/*
 * Collects a login and password for a product's license "parent", checks that both are filled, and
 * sends them through ServerModel.TryToEnterParent. The view sets SecurePassword. LoginCompleted
 * fires only on a usable answer, with the product as sender and the server's answer as the parent
 * identifier, so subscribers must cast sender to ProductClass.
 */
using System;
using System.Net;
using System.Security;
using System.Windows.Input;
using Soft_Hub.Classes.EventArgsClasses;
using Soft_Hub.Models.Classes;
using Soft_Hub.Models.PageModels;
using Soft_Hub.Models.WebModels;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.ViewModels.Commands;

namespace Soft_Hub.ViewModels.OtherViewModels.ActivateViewModels
{
    /// <summary>
    /// Модель представления входа "родителя" лицензий
    /// </summary>
    class LicenseLoginViewModel : BaseViewModel
    {
        private readonly ProductClass currentProduct;
        private string login;

        /// <summary>
        /// Логин "родителя"
        /// </summary>
        public string Login
        {
            get { return login; }
            set
            {
                login = value;
                OnPropertyChanged(nameof(Login));
            }
        }

        /// <summary>
        /// Пароль "родителя", задается представлением
        /// </summary>
        public SecureString SecurePassword { get; set; }

        /// <summary>
        /// Вход выполнен: отправитель - продукт, параметр - идентификатор "родителя"
        /// </summary>
        internal event EventHandler<StringEventArgs> LoginCompleted;

        /// <summary>
        /// Команда входа
        /// </summary>
        public ICommand EnterCommand { get; }

        /// <summary>
        /// Обработка команды входа
        /// </summary>
        /// <param name="parameter"></param>
        private async void OnEnterCommand(object parameter)
        {
            // string.IsNullOrEmpty catches both an unset login (null) and a cleared text box; a
            // login of only spaces passes through.
            if (string.IsNullOrEmpty(Login))
            {
                MessageBoxFactory.Show("Пустой логин");
                return;
            }

            // SecurePassword stays null until the view sets it, so the null test must come before
            // Length is read.
            if (SecurePassword == null || SecurePassword.Length == 0)
            {
                MessageBoxFactory.Show("Пустой пароль");
                return;
            }

            // NetworkCredential serves only to turn the SecureString into a plain string for the
            // request; its empty user name is not used.
            var answer = await ServerModel.TryToEnterParent(currentProduct, Login, new NetworkCredential("", SecurePassword).Password);

            if (answer == null)
            {
                MessageBoxFactory.Show("Не удалось получить ответ сервера");
                return;
            }

            // The server reports wrong credentials with the literal text "No license"; any other
            // non-null text is taken as the parent identifier.
            if (answer == "No license")
            {
                MessageBoxFactory.Show("Неверный логин или пароль");
                return;
            }

            LoginCompleted?.Invoke(currentProduct, new StringEventArgs(answer));
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="product">Текущий продукт</param>
        internal LicenseLoginViewModel(ProductClass product)
        {
            currentProduct = product;
            EnterCommand = new DelegateCommand(OnEnterCommand);
        }
    }
}
