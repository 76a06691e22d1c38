/*
 * Shows one image in a news body. When enabled with a pending ImageUrl, it loads the picture
 * through NewsMenu's cache-or-download routine and then sizes its layout to the image's aspect
 * ratio. When Url is set, pressing it opens that link.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Alvario.Modules.CrossPromotion {
	public class NewsImage : MonoBehaviour {
		[SerializeField]
		protected LayoutElement layoutEleCom;
		[SerializeField]
		protected RawImage imageCom;

		public GameObject OverlayPrefab;

		public NewsMenu NewsMenu {get; set;}
		public LayoutElement LayoutEleCom {
			get {
				return layoutEleCom;
			}
		}
		public RawImage ImageCom {
			get {
				return imageCom;
			}
		}
		public string ImageUrl {get; set;}
		public Button ButtonCom {
			get {
				return GetComponent<Button>();
			}
		}
		public string Url {get; set;}

		void OnEnable(){
			if(!string.IsNullOrEmpty(ImageUrl)){
				StartCoroutine(LoadImage());
				// Clearing here still works because StartCoroutine runs LoadImage up to its first
				// yield at once, and ImageUrl is read in that step. Later re-enables do not load
				// again.
				ImageUrl = string.Empty;
			}
		}

		public void _ButtonPressed(){
			if(Url != null){
				Application.OpenURL(Url);
			}
		}

		public bool ShowOverlay {
			set {
				// Only true has an effect, and each true adds another overlay.
				if(value){
					GameObject go  = Instantiate(OverlayPrefab, LayoutEleCom.transform);
					go.transform.localScale = Vector3.one;
				}
			}
		}

		public IEnumerator LoadImage(){
			yield return StartCoroutine(NewsMenu.LoadImageFromCacheOrDownload(ImageCom, ImageUrl));
			FixAspectRatio();
		}

		public void FixAspectRatio(){
			if(ImageCom != null && ImageCom.texture != null){
				LayoutElement layoutEle = GetComponent<LayoutElement>();
				float imageWidth = (float)ImageCom.texture.width;
				Rect rt = GetComponent<RectTransform>().rect;
				float widthTransform = rt.width;
				// Width is capped at the available rect and height keeps the texture's ratio; for
				// example, an 800x400 texture in a 300-wide rect gets 300 by 150. Both
				// LayoutEleCom and the LayoutElement on this object receive the size.
				float preferredWidth = Mathf.Min(imageWidth, widthTransform);
				LayoutEleCom.preferredWidth = preferredWidth;
				layoutEle.preferredWidth = preferredWidth;
				LayoutElement layout = GetComponent<LayoutElement>();
				float preferedHeight = LayoutEleCom.preferredWidth * ((float)ImageCom.texture.height / (float)ImageCom.texture.width);
				LayoutEleCom.preferredHeight = preferedHeight;
				layout.preferredHeight = preferedHeight;
			}
		}
	}
}
