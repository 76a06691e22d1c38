/*
 * A button that shows a caption in a legacy UI Text and opens its Url when pressed, doing nothing
 * if Url is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.Modules.CrossPromotion {
	public class NewsLinkButton : MonoBehaviour {
		public GameObject textGO;

		public void SetText(string text){
			textGO.GetComponent<Text>().text = text;
		}

		public string Url {get; set;}
		public void SetURL(string url){
			Url = url;
		}

		public void _NewsLinkButtonPressed(){
			if(!string.IsNullOrEmpty(Url)){
				Application.OpenURL(Url);
			}
		}

	}
}
