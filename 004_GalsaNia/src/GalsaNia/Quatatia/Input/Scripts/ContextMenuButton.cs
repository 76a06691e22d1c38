/*
 * One context menu button driven by a ContextMenuButtonConfig. Assigning Config rewires the click
 * handler and redraws the icon, label, enabled state, badge and background. Clicked raises
 * OnClicked only while the button is enabled, and it publishes a hide-menu message when the config
 * asks for that.
 */
using GalsaNia.Core.DataBinding;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Input.ContextMenu;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Input.Scripts
{
	public class ContextMenuButton : MonoBehaviour
	{
		public Image Icon;
		public Text Label;
		public Selectable Button;
		public BadgeNumber NewIndicator;

		public delegate void ContextMenuButtonClicked(ContextMenuButton button);

		public event ContextMenuButtonClicked OnClicked;

		private ContextMenuButtonConfig _config;

		/// <summary>
		/// The setter removes the previous config's click delegate before adding the new one, so
		/// reassigning a config never leaves the old handler attached.
		/// </summary>
		public ContextMenuButtonConfig Config
		{
			get
			{
				return _config;
			}
			set
			{
				if (_config != null && _config.ClickDelegate != null)
				{
					OnClicked -= _config.ClickDelegate;
				}

				_config = value;
				if (_config != null && _config.ClickDelegate != null)
				{
					OnClicked += _config.ClickDelegate;
				}
				Refresh();
			}
		}

		private bool _disabledClickArmed = false;
	
		private void OnClickWhileDisabledDelegate(object sender, bool pressed)
		{
			if (pressed)
			{
				_disabledClickArmed = true;
			}
			else if (_disabledClickArmed && pressed == false)
			{
				if (Button.enabled == false)
				{
					if (Config.ClickWhileDisabledDelegate != null)
					{
						Config.ClickWhileDisabledDelegate(this);
					}
				}
			}
		}

		/// <summary>
		/// A missing or hidden config deactivates the whole button. The icon animation is touched
		/// only when an Animation component exists. Stopping it also zeroes the icon's rotation, so
		/// a halted wiggle does not leave it tilted.
		/// </summary>
		protected virtual void Refresh()
		{
			if (Config == null || Config.Hidden)
			{
				gameObject.SetActive(false);
				return;
			}
			gameObject.SetActive(true);

			if (Icon != null)
			{
				if (Config.Icon != null && Config.Icon.Length > 0)
				{
					Icon.gameObject.SetActive(true);
					Icon.sprite = IconUtils.GetIcon(Config.Icon);
					Animation anim = gameObject.GetComponent<Animation>();
					if (anim != null)
					{
						if (Config.Animated)
						{
							anim.Play("ButtonIconWiggle");
						}
						else
						{
							anim.Stop();
							Icon.gameObject.transform.localEulerAngles = Vector3.zero;
						}
					}
				}
				else
				{
					Icon.gameObject.SetActive(false);
				}
			}
			
			if (Button != null)
			{
				// Clicked checks this same enabled flag to decide whether OnClicked fires.
				Button.enabled = Config.Enabled;
			}

			if (Label != null)
			{
				if (Config.Label != string.Empty)
				{
					Label.gameObject.SetActive(true);
					Label.text = Config.Label;
				}
				else
				{
					Label.gameObject.SetActive(false);
				}
			}

			if (NewIndicator != null)
			{
				NewIndicator.SetActive(Config.ShowNewIndicator);
				NewIndicator.Count = Config.NewItemsCount;
            }

            // check for dialog cancel/confirm buttons
            if (this.Config.DialogueText == null)
            {
                // Configs without dialogue text get a sprite swap and the generic background. The
                // else branch gives dialogue buttons a colour tint and the dialogue background.
                this.MenuButton.transition = Selectable.Transition.SpriteSwap;
                this.BackgroundImage.sprite = GenericBackground;
            }
            else
            {
                this.MenuButton.transition = Selectable.Transition.ColorTint;
                this.BackgroundImage.sprite = DialogeBackground;
            }

        }

		/// <summary>
		/// CloseOnClick is honoured even when the button is disabled, so a disabled button can
		/// still close the menu.
		/// </summary>
		public void Clicked()
		{
			if (Config == null)
			{
				return;
			}
			if (Button.enabled)
			{
				if (OnClicked != null)
				{
					OnClicked(this);
				}
			}
			if (_config.CloseOnClick)
			{
				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new HideContextMenuMessage(this));
			}
		}

        public GalsaNia.Scripts.UI.ButtonWithGraphic MenuButton;
        public Image BackgroundImage;
        public Sprite GenericBackground;
        public Sprite DialogeBackground;
    }
}
