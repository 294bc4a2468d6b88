using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Soft_Hub.Classes.EventArgsClasses;
using Soft_Hub.Models.Classes;
using Soft_Hub.Models.SecurityModels;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.ViewModels.Commands;

namespace Soft_Hub.ViewModels.OtherViewModels.ActivateViewModels
{
    /// <summary>
    /// Модель представления продукта на странице лицензий
    /// </summary>
    class ActivateControlViewModel : BaseViewModel
    {
        private ProductClass currentProductClass;
        private BitmapImage logoImage;
        private Visibility manageButtonVisibility;
        private Visibility activateButtonVisibility;

        /// <summary>
        /// Текущий продукт
        /// </summary>
        public ProductClass CurrentProductClass
        {
            get { return currentProductClass; }
            set
            {
                currentProductClass = value;
                OnPropertyChanged(nameof(CurrentProductClass));
            }
        }

        /// <summary>
        /// Логотип продукта
        /// </summary>
        public BitmapImage LogoImage
        {
            get { return logoImage; }
            set
            {
                logoImage = value;
                OnPropertyChanged(nameof(LogoImage));
            }
        }

        /// <summary>
        /// Видимость кнопки "управление" (продукт лицензирован)
        /// </summary>
        public Visibility ManageButtonVisibility
        {
            get { return manageButtonVisibility; }
            set
            {
                manageButtonVisibility = value;
                OnPropertyChanged(nameof(ManageButtonVisibility));
            }
        }

        /// <summary>
        /// Видимость кнопки "активировать" (продукт не лицензирован)
        /// </summary>
        public Visibility ActivateButtonVisibility
        {
            get { return activateButtonVisibility; }
            set
            {
                activateButtonVisibility = value;
                OnPropertyChanged(nameof(ActivateButtonVisibility));
            }
        }

        /// <summary>
        /// Нажатие "управление": отправитель - продукт, параметр - идентификатор компьютера
        /// </summary>
        internal event EventHandler<StringEventArgs> OnManageClicked;

        /// <summary>
        /// Нажатие "активировать": отправитель - продукт
        /// </summary>
        internal event EventHandler<EventArgs> OnActivateClicked;

        /// <summary>
        /// Команда управления лицензией
        /// </summary>
        public ICommand ManageCommand { get; }

        /// <summary>
        /// Команда активации
        /// </summary>
        public ICommand ActivateCommand { get; }

        private void OnManageCommand(object parameter)
        {
            // Сначала проверяется, не является ли этот компьютер "родителем" лицензий
            OnManageClicked?.Invoke(CurrentProductClass, new StringEventArgs(SecurityHelper.Identifier));
        }

        private void OnActivateCommand(object parameter)
        {
            OnActivateClicked?.Invoke(CurrentProductClass, EventArgs.Empty);
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="product">Продукт</param>
        /// <param name="isLicensed">Лицензирован ли продукт</param>
        internal ActivateControlViewModel(ProductClass product, bool isLicensed)
        {
            ManageCommand = new DelegateCommand(OnManageCommand);
            ActivateCommand = new DelegateCommand(OnActivateCommand);

            CurrentProductClass = product;
            ManageButtonVisibility = isLicensed ? Visibility.Visible : Visibility.Collapsed;
            ActivateButtonVisibility = isLicensed ? Visibility.Collapsed : Visibility.Visible;

            SetImage();
        }

        private async void SetImage()
        {
            LogoImage = await CurrentProductClass.GetImage();
        }
    }
}
