/*
 * Turns the server's product, programming-language and banner lists into UserControls ready for
 * item panels. Each method awaits one ServerModel list, wraps every entry in its view with a
 * DataContext, and returns an ObservableCollection. A null list gives an empty collection rather
 * than null, so callers can bind the result directly.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using Soft_Hub.Models.WebModels;
using Soft_Hub.ViewModels.OtherViewModels.ProductViewModels;
using Soft_Hub.ViewModels.OtherViewModels.ProgLangViewModels;
using Soft_Hub.Views.OtherViews.AdViews;
using Soft_Hub.Views.OtherViews.ProductViews;
using Soft_Hub.Views.OtherViews.ProgLangViews;

namespace Soft_Hub.Models.PageModels
{
    internal class ShownItemsFactory
    {
        internal static async Task<ObservableCollection<UserControl>> GetProducts()
        {
            var products = new ObservableCollection<UserControl>();

            var productsList = await ServerModel.GetProductsAsync();

            // A null answer from the server skips the loop and leaves the collection empty, so the
            // caller gets zero items.
            if (productsList != null)
            {
                foreach (var item in productsList)
                {
                    ProductControlView view = new ProductControlView();
                    // Products and languages get a view model built from the item, which then
                    // drives the card's own behaviour.
                    view.DataContext = new ProductControlViewModel(item);

                    products.Add(view);
                }
            }

            return products;
        }

        internal static async Task<ObservableCollection<UserControl>> GetProgLangs()
        {
            var progLangs = new ObservableCollection<UserControl>();

            var progLangsList = await ServerModel.GetProgLangsAsync();

            if (progLangsList != null)
            {
                foreach (var item in progLangsList)
                {
                    ProgLangControlView view = new ProgLangControlView();
                    view.DataContext = new ProgLangControlViewModel(item);

                    progLangs.Add(view);
                }
            }

            return progLangs;
        }

        internal static async Task<ObservableCollection<UserControl>> GetAdditionals()
        {
            var additionals = new ObservableCollection<UserControl>();

            var adsList = await ServerModel.GetAdsAsync();

            if (adsList != null)
            {
                foreach (var item in adsList)
                {
                    AdControlView view = new AdControlView();
                    // Banners use the AdClass itself as DataContext; AdControlView depends on this
                    // when it casts DataContext to AdClass to open the link.
                    view.DataContext = item;

                    additionals.Add(view);
                }
            }

            return additionals;
        }
    }
}
