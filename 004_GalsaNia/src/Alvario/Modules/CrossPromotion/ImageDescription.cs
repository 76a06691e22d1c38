/*
 * Serializable image record for a game entry; GamesMenu reads only link_img.
 */
using System;

namespace Alvario.Modules.CrossPromotion {
	[Serializable]
	public class ImageDescription {
		public string app_id;
		public string subdomain;
		public string lang;
		public string orientation;
		public string filename;
		public string link_img;
	}
}
