/*
 * Serializable holder for the promo menu's welcome and empty-list texts, plus its list wrapper.
 */
using System;

namespace Alvario.Modules.CrossPromotion {
	[Serializable]
	public class DescriptionText : JSONData {
		public string crosspromo_welcome;
		public string crosspromo_empty;
	}

	[Serializable]
	public class DescriptionTextList : JSONDataList {
		public System.Collections.Generic.List<DescriptionText> Items;
	}
}
