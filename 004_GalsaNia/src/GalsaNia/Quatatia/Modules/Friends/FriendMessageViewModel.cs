/*
 * A UI row for one friend message; assigning FriendMessage redraws the row.
 */
using System;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class FriendMessageViewModel : ViewModelBehavior
	{
		public Text Date;
		public Text Name;
		public Text Subject;
		public Image Icon;
		public Toggle DeleteBox;

		private IFriendMessage _friendMessage;

		public IFriendMessage FriendMessage
		{
			set
			{
				_friendMessage = value;
				Refresh();
			}
			get
			{
				return _friendMessage;
			}
		}

		/// <summary>
		/// A null message hides the row. Any other message shows it and clears the delete toggle,
		/// so a reused row never starts ticked.
		/// </summary>
		private void Refresh()
		{
			
			if(FriendMessage == null)
			{
				gameObject.SetActive(false);
				return;
			}
			gameObject.SetActive(true);
			DeleteBox.isOn = false;

		}
	}
}
