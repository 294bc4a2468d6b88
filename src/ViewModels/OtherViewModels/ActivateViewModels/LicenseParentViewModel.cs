/*
 * Drives a screen that lists client licenses by activation group. On construction it asks the
 * server how many groups exist, fills GroupItems with 0 to n-1 and selects group 0. It then loads
 * all child licenses and wraps each one in the selected group in a LicenseControlView with its own
 * view model. Choosing another group, or any child raising LicenseUpdated, reloads the list. The
 * activate command sends the selected group to the server. Whether parentId was passed at
 * construction decides between the plain calls and the parent-scoped calls.
 */
using Soft_Hub.Models;
using Soft_Hub.Models.Classes;
using Soft_Hub.Models.PageModels;
using Soft_Hub.Models.SecurityModels;
using Soft_Hub.Models.WebModels;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.ViewModels.Commands;
using Soft_Hub.Views.OtherViews.ActivateViews;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soft_Hub.ViewModels.OtherViewModels.ActivateViewModels
{
    /// <summary>
    /// Модель представления лицензии клиента управляемого своим "родителем"
    /// </summary>
    class LicenseParentViewModel : BaseViewModel
    {
        private ProductClass currentProductClass;
        private int selectedGroup;

        private bool activateButtonEnabled;

        private ObservableCollection<UserControl> childrenItems;
        private List<int> groupItems;

        /// <summary>
        /// Fixed at construction; null selects the plain server calls in SetUp and
        /// OnActivateCommand, while Refresh passes it as given, even when null.
        /// </summary>
        private readonly string parentId;

        /// <summary>
        /// Текущий продукт
        /// </summary>
        public ProductClass CurrentProductClass
        {
            get
            {
                return currentProductClass;
            }

            set
            {
                currentProductClass = value;
                OnPropertyChanged(nameof(CurrentProductClass));
            }
        }

        /// <summary>
        /// Выбранная группа
        /// </summary>
        public int SelectedGroup
        {
            get
            {
                return selectedGroup;
            }

            set
            {
                selectedGroup = value;
                OnPropertyChanged(nameof(SelectedGroup));
                // Every assignment reloads the children, including setting the same value again.
                SelectionChanged();
            }
        }

        /// <summary>
        /// Доступна ли кнопка "активировать"
        /// </summary>
        public bool ActivateButtonEnabled
        {
            get
            {
                return activateButtonEnabled;
            }

            set
            {
                activateButtonEnabled = value;
                OnPropertyChanged(nameof(ActivateButtonEnabled));
            }
        }

        /// <summary>
        /// Представления дочерних клиентов
        /// </summary>
        public ObservableCollection<UserControl> ChildrenItems
        {
            get
            {
                return childrenItems;
            }

            set
            {
                childrenItems = value;
                OnPropertyChanged(nameof(ChildrenItems));
            }
        }

        /// <summary>
        /// Возможные бвиды групп
        /// </summary>
        public List<int> GroupItems
        {
            get
            {
                return groupItems;
            }

            set
            {
                groupItems = value;
                OnPropertyChanged(nameof(GroupItems));
            }
        }

        /// <summary>
        /// Команда активации
        /// </summary>
        public ICommand ActivateCommand { get; }

        /// <summary>
        /// Обработка команды активации
        /// </summary>
        /// <param name="parameter"></param>
        private async void OnActivateCommand(object parameter)
        {

            // The flag stays false while the server request is awaited and is set back to true
            // once the reply has been shown.
            ActivateButtonEnabled = false;

            // A null parentId changes the group through the plain call; otherwise the
            // parent-scoped call is used with the same group.
            var answer =
                parentId == null ?
                await ServerModel.ChangeCurrentGroup(CurrentProductClass, this.SelectedGroup) :
                await ServerModel.ChangeCurrentGroupFromParent(CurrentProductClass, this.SelectedGroup, parentId);

            // The server's reply string is shown as received, whatever its content.
            MessageBoxFactory.Show("Текущая группа изменена, ответ сервера: " + answer, "info.png");

            ActivateButtonEnabled = true;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="productClass">Продукт</param>
        internal LicenseParentViewModel(ProductClass productClass, string parentId = null)
        {
            this.CurrentProductClass = productClass;
            // Creating the command before parentId is assigned is fine, because parentId is read
            // only when the command executes.
            this.ActivateCommand = new DelegateCommand(OnActivateCommand);

            this.parentId = parentId;

            this.ActivateButtonEnabled = true;

            // SetUp is async void, so the constructor returns before any server data arrives;
            // GroupItems and ChildrenItems stay null until the replies come back.
            this.SetUp();
        }

        /// <summary>
        /// Установка базовых значений
        /// </summary>
        private async void SetUp()
        {
            int? groupAmount;

            if (parentId == null)
            {
                groupAmount = await ServerModel.GetGroupAmount(CurrentProductClass);
            }
            else
            {
                groupAmount = await ServerModel.GetGroupAmountFromParent(CurrentProductClass, parentId);
            }

            // With no value from the server, nothing is filled and no children are loaded.
            if (groupAmount.HasValue)
            {
                // For example, a group amount of 3 gives the list [0, 1, 2], and an amount of 0
                // gives an empty list.
                this.GroupItems = Enumerable.Range(0, groupAmount.Value).ToList();
                // This setter already triggers a refresh through SelectionChanged.
                this.SelectedGroup = 0;
                Refresh();
            }
        }

        /// <summary>
        /// Обновление подстановки
        /// </summary>
        private async void Refresh()
        {
            var allChildren = await ServerModel.GetAllChildrenFromParent(CurrentProductClass, parentId);

            // On a null or empty reply, ChildrenItems keeps its previous items. When no license
            // matches the selected group, it becomes an empty collection.
            if (allChildren != null && allChildren.Count > 0)
            {
                var newItems = new ObservableCollection<UserControl>();
                var selectedEnumerable = allChildren.Where(x => x.GroupId == this.SelectedGroup).ToList();
                foreach (var item in selectedEnumerable)
                {
                    var newView = new LicenseControlView();
                    // The second argument is true whenever parentId differs from
                    // SecurityHelper.Identifier, which includes a null parentId when the
                    // identifier is set.
                    var newLicenseViewModel = new LicenseControlViewModel(item, parentId != SecurityHelper.Identifier, this.CurrentProductClass);
                    // Subscribing here means that any change reported by a child rebuilds the
                    // whole list through OnLicenseUpdated.
                    newLicenseViewModel.LicenseUpdated += this.OnLicenseUpdated;
                    newView.DataContext = newLicenseViewModel;
                    newItems.Add(newView);
                }

                this.ChildrenItems = newItems;
            }
        }

        /// <summary>
        /// Обработка обновления лицензии в дочерней модели
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="args">Аргументы</param>
        private void OnLicenseUpdated(object sender, System.EventArgs args)
        {
            this.Refresh();
        }

        /// <summary>
        /// Обработка выбора группы
        /// </summary>
        private void SelectionChanged()
        {
            this.Refresh();
        }
    }
}
