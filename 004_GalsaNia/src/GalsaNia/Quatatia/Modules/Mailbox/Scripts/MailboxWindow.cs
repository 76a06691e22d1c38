/*
 * Mailbox window listing up to four mails, with the selected one shown in MailView. It refreshes
 * on open and whenever a mail is removed. The current selection is kept if it is still listed, and
 * the window closes itself once no mail is left.
 */
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mailbox.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Services;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Mailbox.Scripts {
	public class MailboxWindow : BaseWindow <MailboxWindowAction> {
		public MailViewModel MailView;
		public ToggleGroup ToggleGroup;
		public ListConfig ListConfig;

		private IMailboxManager _mailboxManager;

		private ListProvider <IMail, MailSelectionViewModel> _pageContentProvider;

		protected override void registerServices () {
			base.registerServices();
			_mailboxManager = _serviceLocator.GetService<IMailboxManager>();
		}

		public override void OnAwake () {
			base.OnAwake();
			if (_pageContentProvider == null) {
				_pageContentProvider = new ListProvider<IMail, MailSelectionViewModel>(ListConfig) {
					UpdateDelegate = UpdateMail
				};
			}
		}

		protected override void Init () {
		    base.Init();
		    AddSubscribtionForCleanup(_bus.Subscribe<MailRemovedMessage>(OnMailRemoved));
			// Init plays the open sound and fills the list; OnCloseClicked plays the close sound.
			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("open_mailbox");
		    RefreshMails();
		}

		public override void OnCloseClicked () {
			base.OnCloseClicked();
			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("close_mailbox");
		}

		private void RefreshMails () {
			var mails = _mailboxManager.GetMails().Take(4);
			_pageContentProvider.UpdateData( mails );
			// A window opened without an action, as from the scene mailbox, allows collecting.
			MailView.SetAllowCollect(_windowAction == null || _windowAction.AllowCollect);

			// A selection that fell out of the first four is replaced by the first mail, and the
			// first toggle is switched on to match.
			if (MailView.Mail == null || !mails.Contains(MailView.Mail)) {
				MailView.Mail = mails.FirstOrDefault();
				if (mails.Any()) {
					_pageContentProvider.Components.First().Toggle.isOn = true;
				}
			}
			if (!mails.Any()) {
				OnCloseClicked();
			}
		}

		private void UpdateMail (MailSelectionViewModel vm, IMail data) {
			vm.Mail = data;
			vm.Toggle.group = ToggleGroup;
		}

		/// <summary>
		/// Called by name from MailSelectionViewModel.Select.
		/// </summary>
		public void MailSelected(IMail mail) {
			MailView.Mail = mail;
		}

		private void OnMailRemoved (MailRemovedMessage msg) {
			RefreshMails();
		}
	}

}
