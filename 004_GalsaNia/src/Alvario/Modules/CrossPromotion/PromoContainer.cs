/*
 * Drives one promoted-game tile: its image, description text, buttons and reward banner, the
 * choice of visible button from install state, and an animated swap of the image and text areas.
 * _SwitchImageAndText flips the state, sets start and target anchors, can switch sibling tiles
 * back, and starts LerpBetweenAnchors, which moves the anchors and fades text and banner every
 * frame. The download button stores a SHA-1 hash in PlayerPrefs under GameIdentifier while the
 * banner shows, then opens StoreURL; the start button launches the app through a WhatsUpPlugin on
 * the same object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Alvario.Modules.CrossPromotion
{
    public class PromoContainer : MonoBehaviour
    {
		#region Enums
		public enum ButtonType
		{
			start,
			download
		}
		#endregion

        #region Variables
        /// <summary>
        /// False is the normal layout (large image on top, text below); true is switched (small
        /// image bottom-left, large text area).
        /// </summary>
        protected bool switchImageAndTextAnchors;

        /// <summary>
        /// Working colours reused on every animation frame; only their alpha is changed.
        /// </summary>
        protected Color tempColor;
        protected Color tempColor2;

		/// <summary>
		/// Start and target image anchors of the current animation, rewritten on every switch.
		/// </summary>
		public Vector2 imageStartAnchorsMin;
		public Vector2 imageStartAnchorsMax;
		public Vector2 imageTargetAnchorsMin;
		public Vector2 imageTargetAnchorsMax;

		protected Vector2 textStartAnchorsMin;
		protected Vector2 textStartAnchorsMax;
        protected Vector2 textTargetAnchorsMin;
        protected Vector2 textTargetAnchorsMax;

        [SerializeField]
        /// <summary>
        /// Make reference to this in the inspector instead of calling for it from unity (optimisation reasons)
        /// </summary>
		protected RawImage imageCom;
        [SerializeField]
        /// <summary>
        /// Make reference to this in the inspector instead of calling for it from unity (optimisation reasons)
        /// </summary>
        protected TextMeshProUGUI textCom;
        protected String descriptionTextString;

        public GameObject StartGameButtonGO;
		public GameObject DownloadGameButtonGO;
        public GameObject InstalledButtonGO;
        public GameObject BanderoleGO;
        public GameObject BanderoleRewardAmountTextGO;

        protected TextMeshProUGUI banderoleRewardAmountTextCom;
        protected String banderoleRewardAmountText;

        [SerializeField]
        /// <summary>
        /// Make reference to this in the inspector instead of calling for it from unity (optimisation reasons)
        /// </summary>
        protected GameObject banderoleRewardAmountImageGO;
        protected RawImage banderoleRewardAmountImageCom;

		/// <summary>
		/// Animation progress; the LerpBetweenAnchors loop stops once it reaches 1, so the initial
		/// value 1 means idle.
		/// </summary>
		public float switchPercent = 1f;
		/// <summary>
		/// At 4 per second a full swap takes about a quarter of a second.
		/// </summary>
		protected float switchPercentPerSecond = 4f;

        /// <summary>
        /// Make sure the values are equal in the inspector
        /// </summary>
        protected Vector2 imageNormalAnchorsMin = new Vector2(0.03f, 0.27f);
        /// <summary>
        /// Make sure the values are equal in the inspector
        /// </summary>
        protected Vector2 imageNormalAnchorsMax = new Vector2(0.97f, 0.97f);
        /// <summary>
        /// Make sure the values are equal in the inspector
        /// </summary>
        protected Vector2 imageSwitchedAnchorsMin = new Vector2(0.03f, 0.05f);
        /// <summary>
        /// Make sure the values are equal in the inspector
        /// </summary>
        protected Vector2 imageSwitchedAnchorsMax = new Vector2(0.3f, 0.25f);

        /// <summary>
        /// Make sure the values are equal in the inspector
        /// </summary>
        protected Vector2 textNormalAnchorsMin = new Vector2(0.03f, 0.03f);
        /// <summary>
        /// Make sure the values are equal in the inspector
        /// </summary>
        protected Vector2 textNormalAnchorsMax = new Vector2(0.76f, 0.26f);
        /// <summary>
        /// Make sure the values are equal in the inspector
        /// </summary>
        protected Vector2 textSwitchedAnchorsMin = new Vector2(0.03f, 0.27f);
        /// <summary>
        /// Make sure the values are equal in the inspector
        /// </summary>
        protected Vector2 textSwitchedAnchorsMax = new Vector2(0.97f, 0.97f);

        /// <summary>
        /// Appended to the hash input in _DownloadButtonPressed.
        /// </summary>
        protected string secretHashKey = "YOUR_SECRET_HASH_KEY";
        protected string storeURL = string.Empty;
        #endregion

        #region Switch Functions
        /// <summary>
        /// After the toggle, start anchors are those of the previous state and targets those of the
        /// new one: going from normal to switched animates normal anchors toward switched anchors,
        /// and the reverse for the next call.
        /// </summary>
        public void _SwitchImageAndText(bool switchBackOtherContainers)
        {
            switchImageAndTextAnchors = !switchImageAndTextAnchors;

            imageStartAnchorsMin = (!switchImageAndTextAnchors ? imageSwitchedAnchorsMin : imageNormalAnchorsMin);
            imageStartAnchorsMax = (!switchImageAndTextAnchors ? imageSwitchedAnchorsMax : imageNormalAnchorsMax);

            imageTargetAnchorsMin = (switchImageAndTextAnchors ? imageSwitchedAnchorsMin : imageNormalAnchorsMin);
            imageTargetAnchorsMax = (switchImageAndTextAnchors ? imageSwitchedAnchorsMax : imageNormalAnchorsMax);

			textStartAnchorsMin = (!switchImageAndTextAnchors ? textSwitchedAnchorsMin : textNormalAnchorsMin);
            textStartAnchorsMax = (!switchImageAndTextAnchors ? textSwitchedAnchorsMax : textNormalAnchorsMax);

			textTargetAnchorsMin = (switchImageAndTextAnchors ? textSwitchedAnchorsMin : textNormalAnchorsMin);
            textTargetAnchorsMax = (switchImageAndTextAnchors ? textSwitchedAnchorsMax : textNormalAnchorsMax);

			// Switched siblings are switched back with false so they do not recurse, which leaves
			// at most this tile switched among its siblings; every sibling is expected to carry a
			// PromoContainer.
			if (switchBackOtherContainers)
			{
				for (int i = 0; i < transform.parent.childCount; i++)
				{
					if (transform.parent.GetChild(i) != transform)
					{
						if (transform.parent.GetChild(i).GetComponent<PromoContainer>().switchImageAndTextAnchors)
						{
							transform.parent.GetChild(i).GetComponent<PromoContainer>()._SwitchImageAndText(false);
						}
					}
				}
			}

            // Mirroring the progress keeps the motion continuous: an idle tile at 1 restarts at 0,
            // and one interrupted at 0.3 resumes at 0.7 on the reversed path, which is the same
            // on-screen position.
            switchPercent = Mathf.Abs(1f - switchPercent);
			StartCoroutine(LerpBetweenAnchors());
        }

        /// <summary>
        /// Advances switchPercent each frame and lerps both rects' anchors. Text alpha falls to 0
        /// at the halfway point and returns to 1, while the banner fades out toward the switched
        /// state and back in toward normal. The last step can push switchPercent past 1, but
        /// Unity's Lerp clamps its factor, so the anchors end exactly at the targets.
        /// </summary>
        public IEnumerator LerpBetweenAnchors()
        {
            tempColor = textCom.color;
            tempColor2 = Color.white;

            while (switchPercent < 1f)
            {
                switchPercent += Time.deltaTime * switchPercentPerSecond;

                #region Pic GO
                ImageCom.rectTransform.anchorMin = Vector2.Lerp(imageStartAnchorsMin, imageTargetAnchorsMin, switchPercent);
                ImageCom.rectTransform.anchorMax = Vector2.Lerp(imageStartAnchorsMax, imageTargetAnchorsMax, switchPercent);
                #endregion

                #region Text GO
			    textCom.rectTransform.anchorMin = Vector2.Lerp(textStartAnchorsMin, textTargetAnchorsMin, switchPercent);
			    textCom.rectTransform.anchorMax = Vector2.Lerp(textStartAnchorsMax, textTargetAnchorsMax, switchPercent);
                #endregion

				// Example: at 0.25 and at 0.75 the text alpha is 0.5; at 0.5 it is 0.
				if (switchPercent < 0.5f)
				{
					tempColor.a = Mathf.Lerp(1f, 0f, switchPercent * 2f);
					textCom.color = tempColor;
				}
				else
				{
					tempColor.a = Mathf.Lerp(1f, 0f, (1f - switchPercent) * 2f);
					textCom.color = tempColor;
				}

                if (BanderoleGO.activeInHierarchy)
                {
                    // Banner, reward text and reward image share one alpha.
                    tempColor2.a = (switchImageAndTextAnchors ? Mathf.Lerp(1f, 0f, switchPercent) : Mathf.Lerp(0f, 1f, switchPercent));
                    BanderoleGO.GetComponent<Image>().color = tempColor2;
                    BanderoleRewardAmountTextCom.color = tempColor2;
                    // The reward image is tinted only when it has a texture.
                    if (BanderoleRewardAmountImageCom.texture != null)
                    {
                        BanderoleRewardAmountImageCom.color = tempColor2;
                    }
                }

                yield return null;
            }
        }
        #endregion

        #region Population Functions
        public CrossPromotionMenu PromoMenu { get; set; }

		public RawImage ImageCom
		{
			get {
                return imageCom;
			}
		}

		public TextMeshProUGUI TextCom
		{
			get
			{
				return textCom;
			}
			set
			{
				textCom = value;
			}
		}

        /// <summary>
        /// Write-only: setting it also pushes the text to TextCom.
        /// </summary>
        public String DescriptionTextString
		{
			set
			{
                descriptionTextString = value;
                TextCom.text = descriptionTextString;
			}
		}

        /// <summary>
        /// Exactly one of start, download and installed is active: download when not installed,
        /// start when installed outside a promotion, installed marker when installed in a
        /// promotion. The banner shows only for a promoted game that is not installed.
        /// </summary>
        public void SetButtonType(bool installed, bool isPromo = false)
		{
            StartGameButtonGO.SetActive(installed && !isPromo);
			DownloadGameButtonGO.SetActive(!installed);
            InstalledButtonGO.SetActive(installed && isPromo);
            BanderoleGO.SetActive(!installed && isPromo);
		}

        /// <summary>
        /// Part of the hash input written in _DownloadButtonPressed.
        /// </summary>
        public int PureGameID { get; set; }

        public string StoreURL
        {
            get
            {
                return storeURL;
            }
            set
            {
                storeURL = value;
            }
        }

        /// <summary>
        /// Same effect as setting StoreURL.
        /// </summary>
        public void SetURL(string url)
        {
            StoreURL = url;
        }

        /// <summary>
        /// Used both as the PlayerPrefs key and as the app identifier passed to LaunchApp.
        /// </summary>
        public String GameIdentifier { get; set; }

        #endregion

        /// <summary>
        /// Zeroes the owning menu's refresh countdown, then opens the store page whether or not a
        /// hash was stored.
        /// </summary>
        public void _DownloadButtonPressed()
        {
            PromoMenu.SecondsUntilRefresh = 0f;
            // The hash is stored only while the banner is visible, which SetButtonType allows only
            // for a promoted, not installed game; it is built with + from the module's UserID and
            // GameID, PureGameID and secretHashKey, and PlayerPrefs.Save writes it to disk
            // immediately.
            if (BanderoleGO.activeInHierarchy)
            {
                PlayerPrefs.SetString(GameIdentifier, CalculateHash(PromoMenu.PopUp.CrossPromotionModule.UserID + PromoMenu.PopUp.CrossPromotionModule.GameID + PureGameID + secretHashKey));
                PlayerPrefs.Save();
            }
            OpenStorePage();
        }

        public void _StartButtonPressed()
        {
            GetComponent<WhatsUpPlugin>().LaunchApp(GameIdentifier);
        }

        public void OpenStorePage()
        {
            Application.OpenURL(StoreURL);
        }

        /// <summary>
        /// SHA-1 of the ASCII bytes, formatted as 40 lowercase hex digits without dashes;
        /// Encoding.ASCII turns each non-ASCII character into '?' before hashing.
        /// </summary>
        public string CalculateHash(string inputString)
        {
            return BitConverter.ToString(new SHA1Managed().ComputeHash(Encoding.ASCII.GetBytes(inputString))).Replace("-", string.Empty).ToLower();
        }

        /// <summary>
        /// Fetched from BanderoleRewardAmountTextGO on first use and then cached; the setter can
        /// replace the cached component.
        /// </summary>
        public TextMeshProUGUI BanderoleRewardAmountTextCom
		{
			get
			{
                if (banderoleRewardAmountTextCom == null)
				{
					banderoleRewardAmountTextCom = BanderoleRewardAmountTextGO.GetComponent<TextMeshProUGUI>();
				}
				return banderoleRewardAmountTextCom;
			}
			set
			{
				banderoleRewardAmountTextCom = value;
			}
		}

        public String BanderoleRewardAmountText
        {
            get
            {
                return banderoleRewardAmountText;
            }
            set
            {
                banderoleRewardAmountText = value;
                BanderoleRewardAmountTextGO.GetComponent<TextMeshProUGUI>().text = banderoleRewardAmountText;
            }
        }

        /// <summary>
        /// Fetched from banderoleRewardAmountImageGO on first use and then cached.
        /// </summary>
        public RawImage BanderoleRewardAmountImageCom
        {
            get
            {
                if (banderoleRewardAmountImageCom == null)
                {
                    banderoleRewardAmountImageCom = banderoleRewardAmountImageGO.GetComponent<RawImage>();
                }
                return banderoleRewardAmountImageCom;
            }
        }
    }
}
