/*
 * Serializable record for one promoted game and the list wrapper that holds them; GamesMenu reads
 * identifier, id, text, link_url, the first image and the crosspromotion fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

namespace Alvario.Modules.CrossPromotion {
	[Serializable]
	public class GameDescription : JSONData {
		public int id;
		public string header;
		public string text;
		public List<ImageDescription> images;
		public string link_url;
		public string identifier;
		public bool crosspromotion_active;
		public int crosspromotion_reward;
		public string crosspromotion_currency;
		public string description_unity;
	}

	[Serializable]
	public class GameDescriptionList : JSONDataList {
		public List<GameDescription> Items;
	}
}
