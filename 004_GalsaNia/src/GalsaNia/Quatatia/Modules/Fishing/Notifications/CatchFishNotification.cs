/*
 * Runs the catch minigame popup. ProcessData lays the fishing spot's catchables out as zones on a
 * 100-cell strip, paints that strip into a one-pixel-high gradient texture and places an icon over
 * each zone. StartFishing sets the pointer animation running. StopCatchPointer freezes the
 * pointer, looks up the cell under it, rolls against that cell's percent and executes a
 * CatchFishCommand with the catch or with null. ProcessData must run first, because it fills the
 * catchables array that StopCatchPointer reads. A timer then closes the popup, and OnClosed
 * removes the icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Scripts.Animations;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Fishing.Commands;
using GalsaNia.Quatatia.Modules.Fishing.Messages;
using GalsaNia.Quatatia.Modules.Fishing.Scripts;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Fishing.Notifications
{
	public class CatchFishNotification : AbstractNotification<CatchFishNotificationData>
	{
		/// <summary>
		/// One zone of the strip: the catchable it yields, its first cell and, in Chance, its width
		/// in cells as ProcessData passes it.
		/// </summary>
		private class CatchableChance
		{
			public ICatchableTemplate Catchable { get; private set; }

			public int Position { get; private set; }

			public float Chance { get; private set; }

			public CatchableChance(ICatchableTemplate catchable, int position, float chance)
			{
				Catchable = catchable;
				Position = position;
				Chance = chance;
			}

			/// <summary>
			/// Turns a position in cell units into a percent that rises from 0 at the zone's first
			/// cell to 100 at its middle and falls again toward its end. Example with Position 30
			/// and width 5 (halfWidth 2.5): 31 gives 1 / 0.025 = 40, and 32.5 gives 100. 33 is past
			/// the middle, so it becomes 5 - 3 - 1 = 1 and again gives 40. The -1 makes the last
			/// whole cell read 0, and fractional positions past it come out negative.
			/// </summary>
			public float GetCatchChance(float offsettedPosition)
			{
				float distanceFromEdge = offsettedPosition - (float)Position;
				float halfWidth = Chance / 2f;
				if (distanceFromEdge > halfWidth)
				{
					distanceFromEdge = Chance - distanceFromEdge - 1f;
				}
				return distanceFromEdge / (halfWidth / 100f);
			}
		}

		private const string STATE_FAIL = "tool_fishing_rod_fail";

		private const string STATE_SUCCESS = "tool_fishing_rod_succes";

		public Image FishGradient;

		public Animator CatchAnimator;

		public Image CatchPointer;

		public GameObject ProductImageContainer;

		public GameObject ProductImagePrefab;

		public GameObject QuestionMarkImagePrefab;

		public Text PercentageText;

		private System.Random _rand;

		/// <summary>
		/// Sum of template chance times Amount over all catchables. Each zone's share of the
		/// non-gap cells is its chance over this total.
		/// </summary>
		private float totalChance;

		/// <summary>
		/// One entry per strip cell: the zone covering that cell, or null for a gap.
		/// </summary>
		private CatchableChance[] catchables;

		private IProductManager _products;

		private IToolsManager _toolsManager;

		private FishingSpotDataProvider _dataProvider;

		/// <summary>
		/// Set by the first StopCatchPointer after ProcessData, so later calls neither roll again
		/// nor restart the close timer.
		/// </summary>
		private bool _waitingForPopupClose;

		public Button StartFishingButton;

		public Button StopFishingButton;

		public Button CloseButton;

		private Action _noFishing;

		protected override void Init()
		{
			base.Init();
			_products = _serviceLocator.GetService<IProductManager>();
			_toolsManager = _serviceLocator.GetService<IToolsManager>();
			StartFishingButton.gameObject.SetActive(true);
			StopFishingButton.gameObject.SetActive(false);
			CloseButton.gameObject.SetActive(true);
		}

		protected override void LateInit()
		{
			base.LateInit();
			CatchAnimator.SetBool("StartCatchPointer", false);
		}

		public void StartFishing()
		{
			StartFishingButton.gameObject.SetActive(false);
			StopFishingButton.gameObject.SetActive(true);
			CloseButton.gameObject.SetActive(false);
			CatchAnimator.SetBool("StartCatchPointer", true);
		}

		/// <summary>
		/// Ends without a catch. It publishes FishingDoneMessage with no catch and success false,
		/// which FishingSequenceFishing waits for, and then closes.
		/// </summary>
		public void NoFishing()
		{
			CloseButton.gameObject.SetActive(false);
			StartFishingButton.gameObject.SetActive(false);
			StopFishingButton.gameObject.SetActive(false);
			_bus.Publish(new FishingDoneMessage(this, null, false));
			Close();
		}

		protected override void ProcessData(CatchFishNotificationData data)
		{
			_rand = new System.Random();
			_waitingForPopupClose = false;
			_dataProvider = data.DataProvider;
			_bus.Publish(new SetMovementLockMessage(this, MovementLockType.Fishing));
			PercentageText.gameObject.SetActive(false);
			Texture2D texture2D = new Texture2D(100, 1, TextureFormat.ARGB32, false, true);
			texture2D.filterMode = FilterMode.Trilinear;
			Color[] cellColors = new Color[100];
			catchables = new CatchableChance[100];
			// Each product id is added once per unit of Amount, so a catchable with Amount 2 gets
			// two zones. The list is then shuffled by sorting on random keys.
			List<string> zoneProductIds = new List<string>();
			foreach (VOCatchable catchable in data.DataProvider.Data.Catchables)
			{
				for (int i = 0; i < catchable.Amount; i++)
				{
					zoneProductIds.Add(catchable.ProductId);
				}
			}
			zoneProductIds = (from each in zoneProductIds
				orderby _rand.Next()
				select each).ToList();
			int zoneStart = 0;
			// Cells left as gaps between zones: 10 per zone. With 3 zones, gapCells = 100 - 30 = 70 gap
			// cells and 30 zone cells. With 10 or more zones, gapCells is zero.
			int gapCells = Math.Max(0, catchables.Length / 100 * (100 - zoneProductIds.Count * 10));
			int gapCellsLeft = gapCells;
			totalChance = _dataProvider.Data.Catchables.Sum(delegate(VOCatchable each)
			{
				return ((IExtensionDataProvider)_products.GetTemplate(each.ProductId)).GetExtensionData<ICatchableTemplate>().chance * (float)each.Amount;
			});
			foreach (string productId in zoneProductIds)
			{
				string catchableId = productId;
				ICatchableTemplate catchableTemplate = ((IExtensionDataProvider)_products.GetTemplate(catchableId)).GetExtensionData<ICatchableTemplate>();
				// Example: chances 1 and 3 with one zone each give gapCells 80, 20 zone cells and
				// totalChance 4. The widths are floor(0.25 * 20) = 5 and floor(0.75 * 20) = 15.
				// Because of the flooring, zones can cover fewer cells than the budget.
				float zoneWidth = Mathf.Floor(catchableTemplate.chance / totalChance * (float)(catchables.Length - gapCells));
				// Random gap before this zone, taken from the gap budget left, so the gaps
				// together never go past gapCells.
				int gap = (gapCellsLeft > 0) ? _rand.Next(1, gapCellsLeft) : 0;
				gapCellsLeft -= gap;
				zoneStart += gap;
				// With a gap of 30, the 5-cell zone covers cells 30 to 34, and zoneStart then
				// moves past it for the next zone.
				int zoneEnd = (int)((float)zoneStart + zoneWidth);
				CatchableChance catchableChance = new CatchableChance(catchableTemplate, zoneStart, zoneWidth);
				GameObject gameObject;
				// Hidden is read from the first entry with this product id. Hidden catchables get
				// a question mark instead of the product image.
				if (!data.DataProvider.Data.Catchables.FirstOrDefault((VOCatchable each) => each.ProductId == catchableId).Hidden)
				{
					gameObject = UnityEngine.Object.Instantiate(ProductImagePrefab);
					gameObject.GetComponent<ProductImage>().Product = catchableTemplate.ProductTemplate;
				}
				else
				{
					gameObject = UnityEngine.Object.Instantiate(QuestionMarkImagePrefab);
				}
				// The icon takes the container's local layout and is then centred over its zone.
				// The middle cell is converted to pixels as gradient width / 100 per cell.
				gameObject.transform.SetParent(ProductImageContainer.transform, false);
				(gameObject.transform as RectTransform).localScale = new Vector3(1f, 1f, 1f);
				(gameObject.transform as RectTransform).anchoredPosition = new Vector2(FishGradient.rectTransform.rect.width / 100f * (float)(int)((float)zoneStart + zoneWidth / 2f), 0f);
				int j;
				for (j = zoneStart; j < zoneEnd; j++)
				{
					catchables[j] = catchableChance;
				}
				zoneStart = j;
			}
			// Gaps are red, zone cells under 50 percent are yellow and the rest green. The 5-cell
			// zone at 30 reads 0, 40, 80, 40, 0, so only cell 32 is green.
			for (int k = 0; k < catchables.Length; k++)
			{
				if (catchables[k] != null)
				{
					if (catchables[k].GetCatchChance(k) < 50f)
					{
						cellColors[k] = Color.yellow;
					}
					else
					{
						cellColors[k] = Color.green;
					}
				}
				else
				{
					cellColors[k] = Color.red;
				}
			}
			// Apply uploads the changed pixels so the sprite shows them.
			texture2D.SetPixels(cellColors);
			texture2D.Apply();
			FishGradient.sprite = Sprite.Create(texture2D, new Rect(0f, 0f, 100f, 1f), new Vector2(0f, 0f));
			CatchAnimator.speed = 0.5f;
		}

		public override void OnClosed()
		{
			base.OnClosed();
			// The child count is read once. Destroy is deferred to the end of the frame, so the
			// indices stay valid during the loop.
			int childCount = ProductImageContainer.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				UnityEngine.Object.Destroy(ProductImageContainer.transform.GetChild(i).gameObject);
			}
		}

		public void StopCatchPointer()
		{
			CatchAnimator.speed = 0f;
			IInventorySlot equippedSlot = ServiceLocator.Instance.GetService<IEquipmentManager>().EquippedSlot;
			string rodToolName = FishingModule.TOOL_NAME.ToString();
			// This check comes before the wait guard, so every call throws while no rod is
			// equipped, even after the catch was resolved.
			if (equippedSlot.Item == null || !equippedSlot.Item.ProductId.Contains(rodToolName))
			{
				throw new Exception("Fishing failed, no/wrong tool equipped");
			}
			if (!_waitingForPopupClose)
			{
				_waitingForPopupClose = true;
				// The timer tick closes the popup. Because the timer starts before the empty-spot
				// return, that case closes too.
				StartTimer(2f);
				CatchableChance catchableChance = null;
				if (_dataProvider.Data.Catchables.Count <= 0)
				{
					return;
				}
				PercentageText.gameObject.SetActive(true);
				// Converts the pointer's pixel offset to cell units. With a 400-pixel gradient and
				// x 130: 130 / 4 = 32.5, which is cell 32, 100 percent in the 5-cell zone at 30.
				float pointerPosition = CatchPointer.rectTransform.anchoredPosition.x / (FishGradient.rectTransform.rect.width / 100f);
				int cellIndex = Mathf.FloorToInt(pointerPosition);
				// Past the last cell or on a gap, 0 is shown and a null catch is sent. Negative
				// percents near a zone's far edge also display as 0.
				if (cellIndex < catchables.Length && catchables[cellIndex] != null)
				{
					catchableChance = catchables[cellIndex];
					float catchChance = catchableChance.GetCatchChance(pointerPosition);
					PercentageText.text = ((catchChance > 0f) ? catchChance.ToString("0.00") : "0") + "%";
					double roll = _rand.NextDouble() * 100.0;
					// roll lies in [0, 100), so 100 percent always catches and 0 succeeds only on
					// a roll of exactly 0.
					if (roll <= (double)catchChance)
					{
						ICatchableTemplate catchable = catchables[cellIndex].Catchable;
						new CatchFishCommand(_dataProvider, catchable, equippedSlot).Execute();
					}
					else
					{
						new CatchFishCommand(_dataProvider, null, equippedSlot).Execute();
					}
				}
				else
				{
					PercentageText.text = 0 + "%";
					new CatchFishCommand(_dataProvider, null, equippedSlot).Execute();
				}
			}
		}

		protected override void OnTimerTick()
		{
			base.OnTimerTick();
			StopTimer();
			Close();
		}
	}
}
