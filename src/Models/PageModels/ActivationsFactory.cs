/*
 * Builds the two lists of activation cards: one for products that need a license and already have
 * one, and one for those that need one but lack it. Each method fetches the product list, asks
 * ServerModel.HasALicense about each product and wraps each kept product in an ActivateControlView
 * whose view model receives the product and a licensed flag.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using Soft_Hub.ViewModels.OtherViewModels.ActivateViewModels;
using Soft_Hub.Views.OtherViews.ActivateViews;
using Soft_Hub.Models.Classes;
using Soft_Hub.Models.WebModels;

namespace Soft_Hub.Models.PageModels
{
    internal class ActivationsFactory
    {
        /// <summary>
        /// One license query runs per product, each awaited before the next, so the time grows with
        /// the product count. A null product list yields an empty collection, not null.
        /// </summary>
        internal static async Task<ObservableCollection<UserControl>> GetLicensedApps()
        {
            var products = new ObservableCollection<UserControl>();

            var productsList = await ServerModel.GetProductsAsync();

            if (productsList != null)
            {
                foreach (var item in productsList)
                {
                    if (await ServerModel.HasALicense(item))
                    {
                        //It shouldn't display as free app
                        if (item.LicenseRequired == 1)
                        {
                            ActivateControlView view = new ActivateControlView();
                            // true marks the card as already licensed; GetNotLicensedApps passes
                            // false for the same view model.
                            view.DataContext = new ActivateControlViewModel(item, true);

                            products.Add(view);
                        }
                    }
                }
            }

            return products;
        }

        /// <summary>
        /// Mirrors GetLicensedApps with the license test negated, so if the server gives the same
        /// answers to both calls, a product needing a license appears in exactly one of the two
        /// lists.
        /// </summary>
        internal static async Task<ObservableCollection<UserControl>> GetNotLicensedApps()
        {
            var products = new ObservableCollection<UserControl>();

            var productsList = await ServerModel.GetProductsAsync();

            if (productsList != null)
            {
                foreach (var item in productsList)
                {
                    if (!await ServerModel.HasALicense(item))
                    {
                        //It shouldn't display as free app
                        if (item.LicenseRequired == 1)
                        {
                            ActivateControlView view = new ActivateControlView();
                            view.DataContext = new ActivateControlViewModel(item, false);

                            products.Add(view);
                        }
                    }
                }
            }

            return products;
        }
    }
}
