/*
 * UI entry for one product conversion in the production window. Setting ProductConversion
 * refreshes the entry: it copies the conversion's lock reason, hides itself for null, and
 * otherwise shows the first result's image and the price. SelectConversion sends a message up the
 * hierarchy either to choose the conversion or to report why it is locked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Code.Scripts.DebugOnScreen;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;

namespace GalsaNia.Quatatia.Modules.Items.Production.Scripts {
	public class ProductConversionViewModel : MonoBehaviour, IDebugOnScreenProvider {
		public Button Slot;
		public ProductImage ProductImage;
		public Image LockIcon;
		public Image Hint;
        public PriceDisplayConfig PriceDisplay;

        private ProductionLockedReason _lockedReason = ProductionLockedReason.None;
		private Color _disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		private Color _enabledColor = new Color(1, 1, 1, 1);
		private IProductConversion _productConversion;

		/// <summary>
		/// Locked whenever the stored reason is anything other than None.
		/// </summary>
		public bool Locked { get { return _lockedReason != ProductionLockedReason.None; } }
		public ProductionLockedReason LockedReason { get { return _lockedReason; } }

		public IProductConversion ProductConversion {
			get { return _productConversion; }
			set { 
				_productConversion = value;
                Refresh();
			}
		}

		/// <summary>
		/// UpdateLock runs before the null check and skips null, so a null conversion keeps the
		/// previous lock state while the entry is hidden.
		/// </summary>
		private void Refresh() {
			UpdateLock();

			if (ProductConversion == null) {
				gameObject.SetActiveWithCheck(false);
				return;
			}

			gameObject.SetActiveWithCheck(true);

			ProductImage.Product = ProductConversion.ProductResults.First().Product;

            PriceDisplay.Price = ProductConversion.Price;

            Hint.gameObject.SetActiveWithCheck(false);
		}

        public void SelectConversion() {
            if (!Locked)
				SendMessageUpwards("OnProductionChosen", _productConversion);
			else
				SendMessageUpwards("OnShowLockedReason", this);
        }

		private void UpdateLock() {
			if (_productConversion != null) {
                if (_productConversion.LockedReason != ProductionLockedReason.None) {
                    Lock(_productConversion.LockedReason);	
                }
                else {
                    Unlock();
                }
            }
		}

		/// <summary>
		/// Greys the product image. The lock icon shows for every reason except MissingProducts.
		/// </summary>
		public void Lock(ProductionLockedReason reason) {
			_lockedReason = reason;
			ProductImage.Image.color = _disabledColor;
			LockIcon.gameObject.SetActiveWithCheck(_lockedReason != ProductionLockedReason.MissingProducts);
		}

		public void Unlock() {
			_lockedReason = ProductionLockedReason.None;
			ProductImage.Image.color = _enabledColor;
			LockIcon.gameObject.SetActiveWithCheck(false);
		}

		/// <summary>
		/// Debug text with the lock reason and the minimum level, or "null" when no conversion is
		/// set.
		/// </summary>
		public string GetInfo() {
			if (_productConversion != null) {
				return "lockstate:" + _productConversion.LockedReason + "\nMinLevel" + _productConversion.MinLevel;
			}

			return "null";
		}
	}
}
