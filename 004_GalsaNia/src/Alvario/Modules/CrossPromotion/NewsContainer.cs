/*
 * Builds one foldable news entry: a header with date and title, an icon, and a body panel filled
 * with text blocks and images in creation order. Setting DateString or TitleString rewrites the
 * header from both. CurrentText writes into the newest text block and creates one if none exists.
 * CreateImage appends an image and then opens a fresh text block below it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Alvario.Modules.CrossPromotion {
	public class NewsContainer : MonoBehaviour {
		[SerializeField]
		protected GameObject iconGO;
		/// <summary>
		/// Resolved from iconGO the first time ImageCom is read.
		/// </summary>
		protected RawImage imageCom;

		protected string dateString;
		protected string titleString;
		public GameObject HeaderGO;
		protected string headerString;

		public GameObject FoldOutButtonGO;
		public GameObject FoldInButtonGO;
		public GameObject BodyPanelGO;
		protected bool isContainerFolded;

		public GameObject TextPrefab;
		protected GameObject currentTextGO;

		public GameObject ImagePrefab;

		public RawImage ImageCom {
			get {
				if(imageCom == null){
					imageCom = iconGO.GetComponent<RawImage>();
				}
				return imageCom;
			}
		}

		public string DateString {
			set {
				dateString = value;
				// An unset part concatenates as empty, so with date "D" and no title yet the
				// header is "D\n".
				HeaderString = DateString + "\n" + TitleString;
			}
			get {
				return dateString;
			}
		}
		public string TitleString {
			set {
				titleString = value;
				HeaderString = DateString + "\n" + TitleString;
			}
			get {
				return titleString;
			}
		}

		public string HeaderString {
			set {
				headerString = value;
				HeaderGO.GetComponent<TextMeshProUGUI>().text = headerString;
			}
			get {
				return headerString;
			}
		}

		public void _FoldButtonPressed(){
			// The body is shown while isContainerFolded is true, together with FoldInButtonGO.
			isContainerFolded = !isContainerFolded;
			FoldOutButtonGO.SetActive(!isContainerFolded);
			FoldInButtonGO.SetActive(isContainerFolded);
			BodyPanelGO.SetActive(isContainerFolded);
		}

		public void CreateText(){
			// New blocks go last under the body panel, and their scale is reset to one after
			// parenting.
			GameObject go = Instantiate(TextPrefab, BodyPanelGO.transform);
			go.transform.localScale = Vector3.one;
			CurrentTextGO = go;
		}

		public GameObject CurrentTextGO {
			get {
				if(currentTextGO == null){
					CreateText();
				}
				return currentTextGO;
			}
			protected set {
				currentTextGO = value;
			}
		}

		public string CurrentText {
			set { CurrentTextGO.GetComponent<TextMeshProUGUI>().text = value;}
			get { return CurrentTextGO.GetComponent<TextMeshProUGUI>().text; }
		}

		/// <summary>
		/// The button and overlay are set up only when url is non-empty. The text block created
		/// afterwards makes later CurrentText writes appear below this image.
		/// </summary>
		public void CreateImage(NewsMenu newsMenu, string imageURL, string url, bool showOverlay){
			GameObject go  = Instantiate(ImagePrefab, BodyPanelGO.transform);
			go.transform.localScale = Vector3.one;
			go.GetComponent<NewsImage>().NewsMenu = newsMenu;
			go.GetComponent<NewsImage>().ImageUrl = imageURL;
			if(!string.IsNullOrEmpty(url)){
				go.GetComponent<NewsImage>().Url = url;
				go.GetComponent<NewsImage>().ButtonCom.enabled = true;
				go.GetComponent<NewsImage>().ShowOverlay = showOverlay;
			}
			CreateText();
		}
	}
}
