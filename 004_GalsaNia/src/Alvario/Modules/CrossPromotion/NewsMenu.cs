/*
 * Serializable news article record holding date, icon, title, teaser and html strings, plus its
 * list wrapper.
 */
using System;

namespace Alvario.Modules.CrossPromotion {
	[Serializable]
	public class NewsArticle : JSONData {
		public string date;
		public string icon;
		public string title;
		public string teaser;
		public string html;
	}

	[Serializable]
	public class NewsArticleList : JSONDataList {
		public System.Collections.Generic.List<NewsArticle> Items;
	}
}
