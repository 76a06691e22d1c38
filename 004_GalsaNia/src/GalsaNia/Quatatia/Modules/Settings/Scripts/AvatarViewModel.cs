/*
 * Shows one avatar slot in the settings list. Assigning Avatar runs Refresh, which switches
 * between the empty and active state objects. Setting CurrentAvatarId turns the Selection
 * highlight on only when that id equals this slot's avatar. SettingsWindow drives both properties
 * from its list callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Core.Utils;

namespace GalsaNia.Quatatia.Modules.Settings.Scripts
{
	public class AvatarViewModel : ViewModelBehavior
	{
		public GameObject StateActive;
		public GameObject StateEmpty;
		public Image AvatarImage;
		public Image Selection;

		private string _currentId;

		public string CurrentAvatarId
		{
			get
			{
				return _currentId;
			}
			set
			{
				_currentId = value;
				Selection.gameObject.SetActive(_currentId == Avatar);
			}
		}

		private string _avatar;

		public virtual string Avatar
		{
			get { return _avatar;}
			set { _avatar = value;
				Refresh();}
		}

		protected virtual void Refresh()
		{
			// A null avatar shows the empty state and leaves Selection alone; StateActive and
			// StateEmpty may be unset, but Selection is always used.
			if(_avatar == null)
			{
				if(StateActive != null)
				{
					StateActive.SetActive(false);
				}
				if(StateEmpty != null)
				{
					StateEmpty.SetActive(true);
				}
			}
			else
			{
				if(StateEmpty != null)
				{
					StateEmpty.SetActive(false);
				} 
				if(StateActive != null)
				{
					StateActive.SetActive(true);
				}
				Selection.gameObject.SetActive(_currentId == Avatar);
			}
		}
	}
}
