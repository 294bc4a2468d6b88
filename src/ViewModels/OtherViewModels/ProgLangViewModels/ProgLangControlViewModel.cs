/*
 * Backs one programming-language card: it holds the language, a list of its AppLangClass entries
 * and a logo, and drives a two-board hover effect. On construction it puts the boards in their
 * leave state and starts SetUp, which fills AppLangs in order and downloads the logo while a
 * WaiterHelper waiter is registered. Picking a list entry opens its documentation link and clears
 * the selection at once, so the list keeps no selected item.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Soft_Hub.Models.Classes;
using Soft_Hub.Models.Helpers;
using Soft_Hub.Models.OtherModels;
using Soft_Hub.Models.WebModels;
using Soft_Hub.ViewModels.Base;
using Soft_Hub.ViewModels.Commands;

namespace Soft_Hub.ViewModels.OtherViewModels.ProgLangViewModels
{
    internal class ProgLangControlViewModel : BaseViewModel
    {
        #region Props
        public ObservableCollection<AppLangClass> AppLangs
        {
            get { return appLangs; }
            set
            {
                appLangs = value;
                OnPropertyChanged(nameof(AppLangs));
            }
        }

        public BitmapImage LogoImage
        {
            get { return logoImage; }
            set
            {
                logoImage = value;
                OnPropertyChanged(nameof(LogoImage));
            }
        }

        public ProgLangClass CurrentProgLangClass
        {
            get { return currentProgLangClass; }
            set
            {
                currentProgLangClass = value;
                OnPropertyChanged(nameof(CurrentProgLangClass));
            }
        }

        public int StoryboardFirstTo
        {
            get { return storyboardFirstTo; }
            set
            {
                storyboardFirstTo = value;
                OnPropertyChanged(nameof(StoryboardFirstTo));
            }
        }

        /// <summary>
        /// Start flags are only ever set to true here; since the setter notifies even when the
        /// value is unchanged, each hover still signals the view.
        /// </summary>
        public bool StoryboardFirstStartAnimation
        {
            get { return storyboardFirstStartAnimation; }
            set
            {
                storyboardFirstStartAnimation = value;
                OnPropertyChanged(nameof(StoryboardFirstStartAnimation));
            }
        }

        public int StoryboardSecondTo
        {
            get { return storyboardSecondTo; }
            set
            {
                storyboardSecondTo = value;
                OnPropertyChanged(nameof(StoryboardSecondTo));
            }
        }

        public bool StoryboardSecondStartAnimation
        {
            get { return storyboardSecondStartAnimation; }
            set
            {
                storyboardSecondStartAnimation = value;
                OnPropertyChanged(nameof(StoryboardSecondStartAnimation));
            }
        }

        public bool FirstBoardHitTestVisibility
        {
            get { return firstBoardHitTestVisibility; }
            set
            {
                firstBoardHitTestVisibility = value;
                OnPropertyChanged(nameof(FirstBoardHitTestVisibility));
            }
        }

        public bool SecondBoardHitTestVisibility
        {
            get { return secondBoardHitTestVisibility; }
            set
            {
                secondBoardHitTestVisibility = value;
                OnPropertyChanged(nameof(SecondBoardHitTestVisibility));
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));
                OnSelectProduct();
            }
        }
        #endregion

        #region ICommands
        public ICommand MouseEnterCommand { get; }
        public ICommand MouseLeaveCommand { get; }
        #endregion

        #region Vars
        private ObservableCollection<AppLangClass> appLangs;

        private BitmapImage logoImage;
        private ProgLangClass currentProgLangClass;

        private int storyboardFirstTo;
        private bool storyboardFirstStartAnimation;

        private int storyboardSecondTo;
        private bool storyboardSecondStartAnimation;

        private bool firstBoardHitTestVisibility;
        private bool secondBoardHitTestVisibility;

        private int selectedIndex;
        #endregion

        #region Methods
        private void OnMouseEnter(object parameter)
        {
            // On enter the first board takes hits and animates to 1 while the second animates to
            // 0; OnMouseLeave mirrors this, so only one board is clickable at a time.
            FirstBoardHitTestVisibility = true;
            SecondBoardHitTestVisibility = false;

            StoryboardFirstTo = 1;
            StoryboardSecondTo = 0;

            StoryboardFirstStartAnimation = true;
            StoryboardSecondStartAnimation = true;
        }

        private void OnMouseLeave(object parameter)
        {
            FirstBoardHitTestVisibility = false;
            SecondBoardHitTestVisibility = true;

            StoryboardFirstTo = 0;
            StoryboardSecondTo = 1;

            StoryboardFirstStartAnimation = true;
            StoryboardSecondStartAnimation = true;
        }
        #endregion

        internal ProgLangControlViewModel(ProgLangClass progLang)
        {
            MouseEnterCommand = new DelegateCommand(OnMouseEnter);
            MouseLeaveCommand = new DelegateCommand(OnMouseLeave);

            CurrentProgLangClass = progLang;
            // Set to -1 before SetUp creates AppLangs; OnSelectProduct ignores negative indices,
            // so this assignment never reads the still-null list.
            SelectedIndex = -1;

            // Called directly with null so the card starts in the leave state, with the second
            // board active.
            OnMouseLeave(null);
            SetUp();
        }

        private async void SetUp()
        {
            WaiterHelper.AddWaiter();

            AppLangs = new ObservableCollection<AppLangClass>();
            // Entries are initialised one at a time and added only after InitProduct completes, so
            // they appear in source order and a slow entry delays all that follow it.
            foreach (AppLangClass appLangClass in await currentProgLangClass.GetAppLangClasses())
            {
                await appLangClass.InitProduct();

                AppLangs.Add(appLangClass);
            }

            // The logo is fetched only after the whole list is filled, while the same waiter is
            // still registered.
            LogoImage = await WebHelper.DownloadImageAsync(currentProgLangClass.ImageLink);

            // Paired with the AddWaiter at the top of SetUp.
            WaiterHelper.RemoveWaiter();
        }

        private void OnSelectProduct()
        {
            // Example: choosing entry 2 opens AppLangs[2].DocsLink, then sets the index to -1;
            // that nested setter call runs this method again, the check skips -1 and the recursion
            // ends.
            if (SelectedIndex >= 0)
            {
                Process.Start(new ProcessStartInfo(AppLangs[SelectedIndex].DocsLink));
                SelectedIndex = -1;
            }
        }
    }
}
