/*
 * Shows the daily map result popup. It starts in a waiting state with animated dots until the XP
 * result is known. Then a progress bar counts up base XP, a two-second count of bonus XP follows,
 * and after that the close button appears. The result comes either up front through ProcessData or
 * later through a ClosePortalResultReceivedMessage, and both paths meet in ProgressResult. Closing
 * the popup grants the combined XP and clears the stored result.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.Level;
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Commands;

namespace GalsaNia.Quatatia.Modules.DailyMap.Scripts
{

	public class DailyMapResultNotification : AbstractNotification<DailyMapResultData>
	{
		public GameObject WaitingState;
		public GameObject ResultState;
		public Text WaitingText;
		public Text ProgressText;
		
		public ProgressBar ProgressBar;
		
		public Text CollectBonus;
		public Text ClearBonus;
		public Text TotalBonus;
		
		public Button CloseButton;
		public GameObject FullClearEffect;
		
		private int _currentAmount;
		private int _maxAmount;
		
		private int _baseXp;
		private int _bonusXp;

		private int _currentDots = 0;
		
		private IUserLevelProvider _levelProvider;
		private ISoundManager _soundManager;

		private DailyMapXpData _result;

        private bool _soundPlayed;

		protected override void registerServices()
		{
			base.registerServices();

			_levelProvider  = _serviceLocator.GetService<IUserLevelProvider>();
			_soundManager = _serviceLocator.GetService<ISoundManager>();
		}

		/// <summary>
		/// Animation is off while the bar is zeroed, so the bar jumps back at once; ProgressResult
		/// later sets the real amount with animation back on.
		/// </summary>
		protected override void ProcessData(DailyMapResultData data)
		{
			_result = data.Result;
			
			ProgressBar.Animate = false;
			ProgressBar.CurrentAmount = 0;
			ProgressBar.Animate = true;
        }
		
		protected override void Init()
		{
			base.Init();

			if (FullClearEffect != null)
			{
				FullClearEffect.SetActive(false);
			}
			
			WaitingState.SetActive(true);
			ResultState.SetActive(false);
			CloseButton.gameObject.SetActive(false);
			
			// A null result means the server has not answered yet, so the popup subscribes and
			// waits for the message.
			if (_result == null)
			{
				AddSubscribtionForCleanup(_bus.Subscribe<ClosePortalResultReceivedMessage>(OnResultReceived));

				WaitingText.text = Loca.Get("daily_map_result_waiting");
				InvokeRepeating("UpdateWaiting", 0.3f, 0.3f);
			}
			else
			{
				ProgressResult();
			}
		}

	    private IEnumerator PlaySounds()
	    {
			_soundManager.PlaySound("count_up_2_sec");
			yield return new WaitForSeconds(3);
			
			// The bar's maximum is 100, so this fires only for a full clear. The three-second wait
			// matches the longest bar duration of 1 + 2 seconds.
			if (ProgressBar.CurrentAmount > 99)
			{
				_soundManager.PlaySound("magic_chime");
				FullClearEffect.SetActive(true);
			}
			
			LateInit();
	    }
		
		private void UpdateWaiting()
		{
			// Strips the previous dots and padding, then appends zero to three dots padded with
			// spaces to three characters, so the text length stays fixed; at two dots the text
			// ends with ".." and one space.
			WaitingText.text = WaitingText.text.TrimEnd(new[] { ' ', '.' }) + new string('.', _currentDots) + new string(' ', 3 - _currentDots);
			
			if (_currentDots < 3)
			{
				_currentDots ++;
			}
			else
			{
				_currentDots = 0;
			}
		}

		private void OnResultReceived(ClosePortalResultReceivedMessage msg)
		{
			_result = msg.Result.XpData;

			ProgressResult();
		}

		private void ProgressResult()
		{
			WaitingState.SetActive(false);
			ResultState.SetActive(true);

            _soundPlayed = false;

			ProgressText.text = Loca.Get("daily_map_result_progress", "progress", _result.Progress.ToString());
			
			// Progress is a percentage against a fixed maximum of 100; for progress 50 the bar
			// animates for 1 + 2 * 50 / 100 = 2 seconds.
			_currentAmount = _result.Progress;
			_maxAmount = 100;

			// set duration depending on progress. As progress is the same value as the test bar, this will be like a normal progressbar duration.
			ProgressBar.AnimationParams.Duration = 1 + 2 * _currentAmount / (float)_maxAmount;

			_baseXp = _result.Xp;
			_bonusXp = _result.BonusXp;

			// This handler is removed again in OnClosed.
			ProgressBar.OnTween += OnUpdateProgressBar;
			ProgressBar.MaxAmount = _maxAmount;
			ProgressBar.CurrentAmount = _currentAmount;

			StartCoroutine("PlaySounds");
		}
		
		private void OnUpdateProgressBar(float progress)
		{
			// The argument is the bar's tween fraction; with 40 base XP at 0.5, both the collect
			// and total fields read 20.
			CollectBonus.text = Mathf.RoundToInt(_baseXp * progress).ToString();
			TotalBonus.text = CollectBonus.text;
			
			// The bonus count-up starts only when the tween reports exactly 1. iTween calls
			// OnUpdateBonusXp and OnCompleteTween by name on this game object, so those methods
			// must keep their names.
			if (progress == 1)
			{
				_currentAmount = 0;
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", _currentAmount,
					"to", _bonusXp,
					"onupdate", "OnUpdateBonusXp",
					"oncomplete", "OnCompleteTween",
					"time", 2,
					"easetype", iTween.EaseType.linear)
				);
			}
		}
		
		private void OnUpdateBonusXp(float currentValue)
		{
			var value = Mathf.RoundToInt(currentValue);
			ClearBonus.text = value.ToString();
			TotalBonus.text = (_baseXp + value).ToString();
		}
		
		private void OnCompleteTween()
		{
			CloseButton.gameObject.SetActive(true);
		}

		public override void OnClosed()
		{
			base.OnClosed();

			// Grants the XP at the player's current cell position; nothing is granted when the sum
			// is zero.
			if (_baseXp + _bonusXp > 0)
			{
				_levelProvider.GrantXp(_baseXp + _bonusXp, PlayerModule.Instance.Owner.Spatial.Cell.ToWorldPos());
			}
			
			_result = null;
			_baseXp = 0;
			_bonusXp = 0;
			
			ProgressBar.OnTween -= OnUpdateProgressBar;
		}
	}
}
