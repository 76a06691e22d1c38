/*
 * View model for an unread-message indicator that exposes an icon and a counter label for the
 * Unity inspector; its Init only runs the base initialization and sets neither field.
 */
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Friends.Messages;



namespace GalsaNia.Quatatia.Modules.Friends
{
	public class UnreadMessageViewModel : ViewModelBehavior
	{
		public UnityEngine.UI.Image MessageIcon;
		public Text CounterLabel;

		public UnreadMessageViewModel()
		{
		}


		protected override void Init()
		{
			base.Init ();
		}
	}
}
