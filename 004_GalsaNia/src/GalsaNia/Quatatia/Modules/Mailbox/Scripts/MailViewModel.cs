/*
 * Shows the selected mail's subject, sender, date, text and attachments, plus a collect button.
 * Assigning Mail or changing the collect flag rebuilds the whole view; a null mail hides the
 * object.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Mailbox.Scripts {
	public class MailViewModel : MonoBehaviour {

		public Text Subject;
		public Text Sender;
		public Text Date;
		public Text Content;
		public Button CollectButton;
		public ListConfig ListConfig;

		private ListProvider <ProductUserCount, ProductQuantity> _listProvider;

		/// <summary>
		/// Defaults to true, so collecting is allowed until SetAllowCollect says otherwise.
		/// </summary>
		private bool _allowCollect = true;
		
		private IMail _mail;

	    public IMail Mail {
	        get { return _mail; }
	        set {
	            _mail = value;
	            Refresh();
	        }
	    }

		public void SetAllowCollect(bool allow) {
			_allowCollect = allow;
			Refresh();
		}

		public void CollectAttachments () {
			// Hiding the button first keeps it from being pressed again for this mail.
			CollectButton.gameObject.SetActive(false);
		    ServiceLocator.Instance.GetService<IMailboxManager>().CollectAttachedProducts(Mail);
		}

	    private void Refresh () {
	        if (Mail == null) {
	            gameObject.SetActive( false );
	        } else {
	            gameObject.SetActive( true );
	            Subject.text =  Mail.Subject;
	            Sender.text = Loca.Get("mailbox_sender", "sender", Mail.SenderName);
	            Date.text = DateUtils.DateOnlyString( Mail.Date.DateTime );
			    Content.text = Mail.Content;
				// Shown only when collecting is allowed and the mail still has attachments.
				CollectButton.gameObject.SetActive(_allowCollect && Mail.AttachedProducts.Count() > 0);
				RefreshAttachments();
	        }
	    }

	    private void RefreshAttachments () {
	        // The list provider is created on the first refresh and reused afterwards.
	        if ( _listProvider == null ) {
	            _listProvider = new ListProvider <ProductUserCount, ProductQuantity>( ListConfig ) {
	            UpdateDelegate = UpdateProduct
	      };
	        }

	        // Each attachment becomes a product-and-count row; UpdateProduct then hides the user's
	        // own count and the valid-count highlight on every row.
	        var data = new List <ProductUserCount>();
	        foreach ( var productEntry in Mail.AttachedProducts ) {
	            data.Add(new ProductUserCount() { Product = productEntry.ProductTemplate, Count = productEntry.Amount});
	       }
	       _listProvider.UpdateData( data );
	    }

	    private void UpdateProduct (ProductQuantity vm, ProductUserCount data) {
	        vm.ShowUserCount = false;
		    vm.HighlightValidCount = false;
			vm.ProductCount = data;
	    }
	}
}
