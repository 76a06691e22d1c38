using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Villagers
{
	/// <summary>
	/// This class displays a <see cref="IImageDataProvider"/> <br />
	/// The display may have a placeholder element if no provider id is set.
	/// </summary>
	public class ProviderImage : MonoBehaviour
	{
		public Image Image;
		public Sprite PlaceholderIcon;

		#region ProviderId

		private string _providerId;

		public string ProviderId
		{
			get
			{
				return _providerId;
			}
			set
			{
				_providerId = value;
				Refresh();
			}
		}
		#endregion

		#region Refresh

		/// <summary>
		/// Without an id, the image shows only if a placeholder exists.
		/// </summary>
		private void Refresh()
		{
			if ( ProviderId != null )
			{
				Image.gameObject.SetActiveWithCheck(true);
				// A failed load sets a null sprite while the image stays active.
				Image.sprite = GetProviderImageSprite(ProviderId);
			}
			else
			{
				Image.gameObject.SetActiveWithCheck(PlaceholderIcon != null);
				Image.sprite = PlaceholderIcon;
			}
		}

		#endregion

		/// <summary>
		/// Virtual so subclasses can pick a different sprite source.
		/// </summary>
		protected virtual Sprite GetProviderImageSprite( string providerId )
		{
			return ProviderUtils.GetProviderImageSprite( providerId );
		}
	}
}
