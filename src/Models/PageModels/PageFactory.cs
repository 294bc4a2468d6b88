/*
 * Builds each main-window page by pairing a new view with a new view model set as its DataContext,
 * so every call returns a fresh page holding its own state.
 */
using System.Windows.Controls;
using Soft_Hub.ViewModels;
using Soft_Hub.Views.Pages;

namespace Soft_Hub.Models.PageModels
{
    /// <summary>
    /// Создание страниц главного окна
    /// </summary>
    internal static class PageFactory
    {
        /// <summary>
        /// Главная страница
        /// </summary>
        /// <returns></returns>
        internal static Page GetMainPageView()
        {
            // Each call creates a new view model, so opening the same page twice gives two
            // independent states rather than one shared instance.
            MainPageView view = new MainPageView();
            view.DataContext = new MainPageViewModel();

            return view;
        }

        /// <summary>
        /// Страница лицензий
        /// </summary>
        /// <returns></returns>
        internal static Page GetActivationPageView()
        {
            ActivationPageView view = new ActivationPageView();
            view.DataContext = new ActivationPageViewModel();

            return view;
        }

        /// <summary>
        /// Страница разработчика
        /// </summary>
        /// <returns></returns>
        internal static Page GetDevPageView()
        {
            DevPageView view = new DevPageView();
            view.DataContext = new DevPageViewModel();

            return view;
        }
    }
}
