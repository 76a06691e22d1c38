/*
 * Drives one promoted-game tile: it holds the tile's picture, description text, store link and app
 * identifier, shows either a start or a download button, and animates the picture and text trading
 * places. _SwitchImageAndText flips the layout flag, picks start and target anchor rects for both
 * elements, can return switched sibling tiles to normal, and then runs LerpBetweenAnchors. That
 * coroutine moves the anchors frame by frame while fading the text out and back in. switchPercent
 * is the progress value the two share, with 1 meaning finished.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Alvario.Modules.CrossPromotion {
	public class GameContainer : MonoBehaviour {

		public enum ButtonType { start, download };

		protected bool switchImageAndTextAnchors;

		/// <summary>
		/// Animation progress from 0 to 1; starting at 1 means no animation is running, so the
		/// first switch begins at 0.
		/// </summary>
		public float switchPercent = 1f;
		/// <summary>
		/// At 4 per second a full switch takes about a quarter of a second.
		/// </summary>
		protected float switchPercentPerSecond = 4f;
		protected Color tempColor;

		/// <summary>
		/// In the normal layout the image fills the upper area and the text sits in the lower
		/// strip. In the switched layout the image shrinks to the lower-left corner and the text
		/// takes the upper area.
		/// </summary>
		protected Vector2 imageNormalAnchorsMin = new Vector2(0.03f, 0.27f);
		protected Vector2 imageNormalAnchorsMax = new Vector2(0.97f, 0.97f);
		public Vector2 imageStartAnchorsMin;
		public Vector2 imageStartAnchorsMax;
		public Vector2 imageTargetAnchorsMin;
		public Vector2 imageTargetAnchorsMax;
		protected Vector2 imageSwitchedAnchorsMin = new Vector2(0.03f, 0.05f);
		protected Vector2 imageSwitchedAnchorsMax = new Vector2(0.3f, 0.25f);
		protected Vector2	textStartAnchorsMin;
		protected Vector2	textStartAnchorsMax;
		protected Vector2	textTargetAnchorsMin;
		protected Vector2	textTargetAnchorsMax;
		protected Vector2 textNormalAnchorsMin = new Vector2(0.03f, 0.03f);
		protected Vector2 textNormalAnchorsMax = new Vector2(0.76f, 0.26f);
		protected Vector2 textSwitchedAnchorsMin = new Vector2(0.03f, 0.27f);
		protected Vector2 textSwitchedAnchorsMax = new Vector2(0.97f, 0.97f);

		[SerializeField]
		protected RawImage imageCom;
		[SerializeField]
		protected TMPro.TextMeshProUGUI textCom;
		protected string descriptionTextString;
		protected string storeURL = string.Empty;

		public GameObject StartGameButtonGO;
		public GameObject DownloadGameButtonGO;

		public RawImage ImageCom {
			get { return imageCom; }
		}

		public TMPro.TextMeshProUGUI TextCom {
			get { return textCom; }
		}

		public string DescriptionTextString {
			set {
				descriptionTextString = value;
				TextCom.text = descriptionTextString;
			}
		}

		/// <summary>
		/// true shows only the start button; false shows only the download button.
		/// </summary>
		public void SetButtonType(bool installed){
			StartGameButtonGO.SetActive(installed);
			DownloadGameButtonGO.SetActive(!installed);
		}

		public string StoreURL {
			set { storeURL = value;}
			get { return storeURL; }
		}

		public void SetURL(string url){
			StoreURL = url;
		}

		public string GameIdentifier {get; set;}

		public void _DownloadButtonPressed(){
			OpenStorePage();
		}

		public void _StartButtonPressed(){
			// Asks the WhatsUpPlugin on this same GameObject to launch the app named by
			// GameIdentifier, so that component must be present here.
			GetComponent<WhatsUpPlugin>().LaunchApp(GameIdentifier);
		}

		public void OpenStorePage(){
			Application.OpenURL(StoreURL);
		}

		public void _SwitchImageAndText(bool switchBackOtherContainers){
			// Each call toggles the layout; start rects are the layout being left and target rects
			// the one being entered. For example, on the first call the flag becomes true, start
			// is normal and target is switched.
			switchImageAndTextAnchors = !switchImageAndTextAnchors;
			imageStartAnchorsMin = !switchImageAndTextAnchors ? imageSwitchedAnchorsMin : imageNormalAnchorsMin;
			imageStartAnchorsMax = !switchImageAndTextAnchors ? imageSwitchedAnchorsMax : imageNormalAnchorsMax;
			imageTargetAnchorsMin = switchImageAndTextAnchors ? imageSwitchedAnchorsMin : imageNormalAnchorsMin;
			imageTargetAnchorsMax = switchImageAndTextAnchors ? imageSwitchedAnchorsMax : imageNormalAnchorsMax;
			textStartAnchorsMin = !switchImageAndTextAnchors ? textSwitchedAnchorsMin : textNormalAnchorsMin; 
			textStartAnchorsMax = !switchImageAndTextAnchors ? textSwitchedAnchorsMax : textNormalAnchorsMax;
			textTargetAnchorsMin = switchImageAndTextAnchors ? textSwitchedAnchorsMin : textNormalAnchorsMin; 
			textTargetAnchorsMax = switchImageAndTextAnchors ? textSwitchedAnchorsMax : textNormalAnchorsMax;

			// Returns every other sibling that is currently switched to normal; they are called
			// with false, so the recursion stops after one level. Every sibling is assumed to
			// carry a GameContainer.
			if (switchBackOtherContainers){
				for (int i = 0; i < transform.parent.childCount; i++) {
					if (transform.parent.GetChild(i) != transform && transform.parent.GetChild(i).GetComponent<GameContainer>().switchImageAndTextAnchors) {
						transform.parent.GetChild(i).GetComponent<GameContainer>()._SwitchImageAndText(false);
					}
				}
			}

			// Mirrors progress so that a switch reversed mid-way resumes from the matching point.
			// A finished 1 becomes 0, while 0.6 becomes 0.4 because start and target were just
			// swapped.
			switchPercent = Mathf.Abs( 1f - switchPercent);

			StartCoroutine(LerpBetweenAnchors());
		}

		/// <summary>
		/// Vector2.Lerp clamps t to 0..1, so on the last frame, where switchPercent may overshoot
		/// 1, the anchors land exactly on the targets.
		/// </summary>
		public IEnumerator LerpBetweenAnchors(){
			// The colour is captured once so that only its alpha changes during the fade.
			tempColor = TextCom.color;
			while(switchPercent < 1f){
				switchPercent += Time.deltaTime*switchPercentPerSecond;
				ImageCom.rectTransform.anchorMin = Vector2.Lerp(imageStartAnchorsMin, imageTargetAnchorsMin, switchPercent);
				ImageCom.rectTransform.anchorMax = Vector2.Lerp(imageStartAnchorsMax, imageTargetAnchorsMax, switchPercent);
				TextCom.rectTransform.anchorMin = Vector2.Lerp(textStartAnchorsMin, textTargetAnchorsMin, switchPercent);
				TextCom.rectTransform.anchorMax = Vector2.Lerp(textStartAnchorsMax, textTargetAnchorsMax, switchPercent);
				// Text alpha falls from 1 to 0 over the first half and rises back over the second.
				// At 0.25 alpha is 0.5, at 0.5 it is 0, at 0.75 it is 0.5, and past 1 the negative
				// t clamps to full opacity.
				if(switchPercent < 0.5f){
					tempColor.a = Mathf.Lerp(1f, 0f, switchPercent*2f);
					TextCom.color = tempColor;
				}else{
					tempColor.a = Mathf.Lerp(1f, 0f, (1f-switchPercent)*2f);
					TextCom.color = tempColor;
				}

				yield return null;
			}
		}

	}
}
