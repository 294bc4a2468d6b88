/*
 * Supplies the main page with a caption and a set of controls for one of three categories. Each
 * command sets the caption from shownItemsArray, then awaits ShownItemsFactory for the matching
 * controls and replaces CurrentShownItems as a whole. The first category also loads once the
 * global IsSSLBroken flag is true, whether it was already set at construction or SSLBrokenChanged
 * reports it later.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using Soft_Hub.Models.Helpers;
using Soft_Hub.Models.OtherModels;
using Soft_Hub.Models.PageModels;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.ViewModels.Commands;

namespace Soft_Hub.ViewModels
{
    internal class MainPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Captions indexed by category: 0 for the products command, 1 for the
        /// programming-languages command, 2 for the additionals command.
        /// </summary>
        private static readonly string[] shownItemsArray = { "Приложения", "Документация", "Дополнительные приложения" };
        private ObservableCollection<UserControl> currentShownItems;
        private string shownItemsName;

        #region Props
        public ObservableCollection<UserControl> CurrentShownItems
        {
            get { return currentShownItems; }
            set
            {
                currentShownItems = value;
                // The collection is replaced rather than edited, so this notification is what
                // makes the view rebind to the new set.
                OnPropertyChanged(nameof(CurrentShownItems));
            }
        }

        public string ShownItemsName
        {
            get { return shownItemsName; }
            set
            {
                shownItemsName = value;
                OnPropertyChanged(nameof(ShownItemsName));
            }
        }
        #endregion

        #region ICommands
        public ICommand ProductsCommand { get; set; }
        public ICommand ProgLangsCommand { get; set; }
        public ICommand AdditionalsCommand { get; set; }
        #endregion

        #region Methods
        private async void OnProductsCommand(object paramenter)
        {
            // The caption changes at once, while the previous items stay on screen until the
            // awaited factory call completes.
            ShownItemsName = shownItemsArray[0];
            CurrentShownItems = await ShownItemsFactory.GetProducts();
        }

        private async void OnProgLangsCommand(object paramenter)
        {
            ShownItemsName = shownItemsArray[1];
            CurrentShownItems = await ShownItemsFactory.GetProgLangs();
        }

        private async void OnAdditionalsCommand(object paramenter)
        {
            ShownItemsName = shownItemsArray[2];
            CurrentShownItems = await ShownItemsFactory.GetAdditionals();
        }
        #endregion

        internal MainPageViewModel()
        {
            ProductsCommand = new DelegateCommand(OnProductsCommand);
            ProgLangsCommand = new DelegateCommand(OnProgLangsCommand);
            AdditionalsCommand = new DelegateCommand(OnAdditionalsCommand);

            // Covers a flag that was set before this view model existed, since the handler
            // subscribed below only sees later changes.
            if (GlobalInfoHolder.IsSSLBroken)
            {
                SetUpProgram();
            }

            GlobalInfoHolder.SSLBrokenChanged += OnSSLBreakChange;
        }

        private void OnSSLBreakChange(object sender, System.EventArgs args)
        {
            if (GlobalInfoHolder.IsSSLBroken)
            {
                SetUpProgram();
            }
        }

        internal async void SetUpProgram()
        {
            ShownItemsName = shownItemsArray[0];
            CurrentShownItems = await ShownItemsFactory.GetProducts();
        }
    }
}
