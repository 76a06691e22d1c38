/*
 * Builds the cross-promotion game grid and tracks installs made through it. BuildURLForJSONData
 * requests the game list for this platform and language, and ApplyJSONData rebuilds the grid from
 * it. The rebuild leaves out the running game and, in promo mode, entries without an active reward
 * or already credited. CheckForInstalledGamesFromPromo runs after each rebuild and on resume from
 * pause. It reports installs for entries marked in PlayerPrefs, stores a second marker when the
 * server accepts, then makes the menus reload their data. Both markers are SHA-1 hashes of user,
 * game and target ids plus secretHashKey, the second with "downloaded" appended.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SceneManagement;

namespace Alvario.Modules.CrossPromotion {
	public class GamesMenu : CrossPromotionMenu {
		protected string currencyIconURL;
		protected bool newGameInstalled;
		public GameDescriptionList GameDescriptionList = new GameDescriptionList();
		/// <summary>
		/// Counts entries that pass the mode filter, including ones left without a tile because
		/// their reward was already credited.
		/// </summary>
		protected int numberOfInstallableGames = 0;
		/// <summary>
		/// Set by an install check so that this menu reloads its list the next time it is enabled.
		/// </summary>
		protected bool refreshJSONOnEnable = false;

		protected string secretHashKey = "SECRET_HASH_KEY_PLACEHOLDER";

		/// <summary>
		/// Runs on resume only, and only once PopUp is set, because the check reads user and game
		/// ids through it.
		/// </summary>
		void OnApplicationPause(bool pauseStatus) {
			if (PopUp != null) {
				if(!pauseStatus){
					StartCoroutine(CheckForInstalledGamesFromPromo());
				}
			}
		}

		void Awake(){
			MenuMode = CrossPromotionMenuMode.GamesMenu;
			// Cell sizes that UpdateContainerLayout applies to the grid for each orientation.
			LandscapeCellSize = new Vector2(260f, 260f);
			PortraitCellSize = new Vector2(210f, 210f);
		}

		void OnEnable(){
			if(refreshJSONOnEnable){
				refreshJSONOnEnable = false;
				BuildURLForJSONData();
			}
		}

		public override void BuildURLForJSONData(){
			// For example, on iOS with Language "en" the request is BaseURL +
			// "crosspromo?os=ios&lang=en". Platforms not listed are sent as android.
			URL = BaseURL + "crosspromo";
			switch(Application.platform){
				case RuntimePlatform.Android: URL += "?os=android"; break;
				case RuntimePlatform.IPhonePlayer: URL += "?os=ios"; break;
				case RuntimePlatform.WindowsPlayer: URL += "?os=windows"; break;
				default: URL += "?os=android"; break;
			}
			URL += "&lang=" + Language;
			StartCoroutine(DownloadJSONData(this, GameDescriptionList, URL));
		}

		public override void ApplyJSONData(JSONDataList list){
			// Compares references: for any other list this method only clears Refreshing.
			if(list == GameDescriptionList){
				numberOfInstallableGames = 0;
				foreach(Transform child in GridGO.transform){
					Destroy(child.gameObject);
				}
				for (int i = 0; i < GameDescriptionList.Items.Count; i++) {
					// Entries without an identifier are skipped entirely, since the identifier is
					// both the PlayerPrefs key and the installed-app lookup.
					if(!string.IsNullOrEmpty(GameDescriptionList.Items[i].identifier)){
						// The running game's own entry never gets a tile; it only supplies the
						// currency icon URL for the reward banners.
						if(GameDescriptionList.Items[i].id != PopUp.CrossPromotionModule.GameID){
							// GamesMenu mode lists every other game; PromoMenu mode lists only
							// active promotions with a positive reward.
							if(MenuMode == CrossPromotionMenuMode.GamesMenu || (MenuMode == CrossPromotionMenuMode.PromoMenu && GameDescriptionList.Items[i].crosspromotion_active == true && GameDescriptionList.Items[i].crosspromotion_reward > 0)){
								bool installed = PopUp.CrossPromotionModule.GetComponent<WhatsUpPlugin>().IsAppInstalled(GameDescriptionList.Items[i].identifier);
								numberOfInstallableGames++;
								// Always true in GamesMenu mode. In PromoMenu mode, a game whose
								// stored marker equals the "downloaded" hash has already been
								// credited and gets no tile.
								if(MenuMode == CrossPromotionMenuMode.GamesMenu || !PlayerPrefs.HasKey(GameDescriptionList.Items[i].identifier) || PlayerPrefs.GetString(GameDescriptionList.Items[i].identifier) != CalculateHash(PopUp.CrossPromotionModule.UserID.ToString() + PopUp.CrossPromotionModule.GameID.ToString() + GameDescriptionList.Items[i].id.ToString() + secretHashKey + "downloaded")){
									PromoContainer promoContainer = SpawnContainer().GetComponent<PromoContainer>();
									if(GameDescriptionList.Items[i].images.Count > 0){
										// Only the first image entry is used.
										int lang = 0;

										if(!string.IsNullOrEmpty(GameDescriptionList.Items[i].images[lang].link_img)){
											StartCoroutine(LoadImageFromCacheOrDownload(promoContainer.ImageCom, GameDescriptionList.Items[i].images[lang].link_img));
										}
									}

									promoContainer.DescriptionTextString = GameDescriptionList.Items[i].text;
									promoContainer.StoreURL = GameDescriptionList.Items[i].link_url;
									promoContainer.GameIdentifier = GameDescriptionList.Items[i].identifier;
									promoContainer.SetButtonType(installed, MenuMode == CrossPromotionMenuMode.PromoMenu);

									// The banner shows the reward amount when the promotion is
									// active with a positive reward and is hidden otherwise.
									// PureGameID is set only for active promotions.
									if(GameDescriptionList.Items[i].crosspromotion_active){
										if(GameDescriptionList.Items[i].crosspromotion_reward > 0){
											promoContainer.BanderoleRewardAmountText = GameDescriptionList.Items[i].crosspromotion_reward.ToString();
										}else{
											promoContainer.BanderoleGO.SetActive(false);
										}
										promoContainer.PureGameID = GameDescriptionList.Items[i].id;
									}else{
										promoContainer.BanderoleGO.SetActive(false);
									}
									promoContainer.PromoMenu = this;
								}
							}
						}else{
							currencyIconURL = GameDescriptionList.Items[i].crosspromotion_currency;
						}
					}
				}
				// Once all tiles exist, the currency icon is loaded into every tile whose banner
				// is still visible.
				if(!string.IsNullOrEmpty(currencyIconURL)){
					foreach(Transform child in GridGO.transform){
						if(child.GetComponent<PromoContainer>() != null && child.GetComponent<PromoContainer>().BanderoleGO.activeInHierarchy){
							StartCoroutine(LoadImageFromCacheOrDownload	(child.GetComponent<PromoContainer>().BanderoleRewardAmountImageCom, currencyIconURL));
						}
					}
				}
				// Each rebuild also rechecks pending installs.
				StartCoroutine(CheckForInstalledGamesFromPromo());
			}
			Refreshing = false;
		}

		public override void UpdateContainerLayout(bool orientationIsLandscape){
			if(GridGO.GetComponent<GridLayoutGroup>() != null){
				GridGO.GetComponent<GridLayoutGroup>().cellSize = orientationIsLandscape ? LandscapeCellSize : PortraitCellSize;
			}
		}


		/// <summary>
		/// For each entry whose stored marker equals the first-stage hash and whose app is now
		/// installed, posts a registerinstall form with that hash. Each reply is awaited before the
		/// next entry is checked.
		/// </summary>
		public IEnumerator CheckForInstalledGamesFromPromo(){
			newGameInstalled = false;
			for (int i = 0; i < GameDescriptionList.Items.Count; i++) {
				if(PlayerPrefs.HasKey(GameDescriptionList.Items[i].identifier) && PlayerPrefs.GetString(GameDescriptionList.Items[i].identifier) == CalculateHash(PopUp.CrossPromotionModule.UserID.ToString() + PopUp.CrossPromotionModule.GameID.ToString() + GameDescriptionList.Items[i].id.ToString() + secretHashKey) && PopUp.CrossPromotionModule.GetComponent<WhatsUpPlugin>().IsAppInstalled(GameDescriptionList.Items[i].identifier)){
					WWWForm form = new WWWForm();
					form.AddField("mode", "registerinstall");
					form.AddField("userId", PopUp.CrossPromotionModule.UserID);
					form.AddField("gameId", PopUp.CrossPromotionModule.GameID);
					form.AddField("targetId", GameDescriptionList.Items[i].id);
					form.AddField("lang", Language);
					form.AddField("hash", CalculateHash(PopUp.CrossPromotionModule.UserID.ToString() + PopUp.CrossPromotionModule.GameID.ToString() + GameDescriptionList.Items[i].id.ToString() + secretHashKey));

					WWW postRequest = new WWW(BaseURL + "crosspromo", form);
					yield return postRequest;

					// The reply must equal one of these two strings exactly. Anything else,
					// including a failed request, leaves the marker unchanged, so the entry is
					// tried again on the next check.
					if(postRequest.text == "{\"status\":\"OK\"}" || postRequest.text == "{\"status\":\"ALREADY_INSTALLED\"}"){
						// Replacing the marker with the "downloaded" hash stops repeat reports and
						// removes the tile in PromoMenu mode.
						PlayerPrefs.SetString(GameDescriptionList.Items[i].identifier, CalculateHash(PopUp.CrossPromotionModule.UserID.ToString() + PopUp.CrossPromotionModule.GameID.ToString() + GameDescriptionList.Items[i].id.ToString() + secretHashKey + "downloaded"));
						PlayerPrefs.Save();
						newGameInstalled = true;
					}
				}
			}
			if(newGameInstalled){
				// Active GamesMenus reload now; inactive ones reload on their next OnEnable
				// through refreshJSONOnEnable.
				foreach (Transform child in PopUp.menusPanel.transform) {
					if(child.GetComponent<PromoMenu>() != null){
						child.GetComponent<PromoMenu>().DescriptionTextList.JSON = string.Empty; // force refresh of Json
					}
					if(child.GetComponent<GamesMenu>() != null){
						child.GetComponent<GamesMenu>().GameDescriptionList.JSON = string.Empty; // force refresh of Json
						child.GetComponent<GamesMenu>().refreshJSONOnEnable = true;
						if(child.gameObject.activeInHierarchy){
							child.GetComponent<GamesMenu>().BuildURLForJSONData();
						}
					}
				}
			}
		}

		public string CalculateHash(string inputString){
			HashAlgorithm hash = new SHA1Managed();

			// SHA-1 over the ASCII bytes, written as 40 lowercase hex digits without dashes;
			// characters outside ASCII become '?' before hashing.
			string hashString = BitConverter.ToString(hash.ComputeHash(Encoding.ASCII.GetBytes(inputString))).Replace("-", string.Empty).ToLower();

			return hashString;
		}
	}
}
