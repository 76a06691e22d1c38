/*
 * Window for the credits screen; Init loads the sprite at Resources path
 * "Sprites/Images/credit_screen" into Image, and a missing resource leaves it null.
 */
using GalsaNia.Quatatia.Modules.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Credits
{
	public class CreditsWindow : BaseWindow
	{
		public Image Image;

		protected override void registerServices()
		{
			base.registerServices();
		}

		protected override void Init()
		{
			base.Init();
			Image.sprite = Resources.Load<Sprite>("Sprites/Images/credit_screen");
		}

		protected override void DeInit()
		{
			base.DeInit();
		}
	}
}
