/*
 * Fills a tooltip for one product conversion with the first result product's name and description,
 * an error line, the price and a list of required source products. The tooltip hands itself to
 * InfoDisplay as the IBasicToolTipInfoProvider, so the properties here are what the display reads;
 * Energy is always 0. The list provider is created on the first SetData and reused afterwards,
 * with each source entry bound to a RequiredProductViewModel.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.ToolTips.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Production.ToolTip
{
    /// <summary>
    /// ToolTip for building production.
    /// </summary>
    public class ProductionToolTip : BaseToolTipView<ProductionToolTipConfig>, IBasicToolTipInfoProvider
    {
        public BasicToolTipInfo InfoDisplay;
        public ListConfig ListConfig;

        private ListProvider<IProductConversionEntry, RequiredProductViewModel> _pageContentProvider;

        public string Title { get; set; }

        public string Description { get; set; }

        public string ErrorMessage { get; set; }

        public IBasePrice Price { get; set; }

        public int Energy
        {
            get { return 0; }
        }

        public override void SetData(ProductionToolTipConfig data)
        {
            var conversion = data.ProductConversion.ProductConversion;

            Title = conversion.ProductResults.First().Product.Translation;
            Description = conversion.ProductResults.First().Product.DescriptionTranslation;
            SetErrorMessage(data.ProductConversion);
            Price = conversion.Price;
            // Assigned after Title, Description, ErrorMessage and Price are set, so the display
            // receives complete data.
            InfoDisplay.Data = this;

            if (_pageContentProvider == null)
            {
                _pageContentProvider = new ListProvider<IProductConversionEntry, RequiredProductViewModel>(ListConfig)
                {
                    UpdateDelegate = UpdateSelection
                };
            }
            
            _pageContentProvider.UpdateData(conversion.ProductSources);
        }

        private void SetErrorMessage(ProductConversionViewModel conversion)
        {
            // For a locked conversion, only UpgradeRequired writes a message; other reasons leave
            // ErrorMessage as it was.
            if (conversion.Locked)
            {
                switch (conversion.LockedReason)
                {
                    case ProductionLockedReason.UpgradeRequired:
                        ErrorMessage = Loca.Get("production_locked_upgrade", "upgrade", conversion.ProductConversion.UpgradeStage.ToString());
                        break;
                }
            }
            else
            {
                // Balance is checked for one unit of the price, and a failure selects a localized
                // key ending in the failure's name.
                PaymentFailure result = ServiceLocator.Instance.GetService<IBalanceProvider>().HasSufficientBalance(conversion.ProductConversion.Price, 1);
                if (result != PaymentFailure.None)
                {
                    ErrorMessage = Loca.Get("payment_failure_message_" + result);
                }
            }
        }

        private void UpdateSelection(RequiredProductViewModel vm, IProductConversionEntry data)
        {
            vm.ConversionEntry = data;
        }
    }
}
