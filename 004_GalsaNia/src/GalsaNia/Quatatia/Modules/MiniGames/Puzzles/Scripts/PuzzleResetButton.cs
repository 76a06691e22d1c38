/*
 * Shows or hides the puzzle reset button when a TogglePuzzleResetButtonMessage arrives, and
 * remembers which puzzle sent it. Pressing the button opens a popup with two choices: reset, which
 * calls Reset on that puzzle, or a paid solve, whose price the player confirms before the payment
 * request runs.
 */
using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Commands;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Scripts;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Scripts
{
    public class PuzzleResetButton : MonoBehaviour
    {
        public Button ResetButton;

        PuzzleDataProvider _currentPuzzle;
        MessageSubscriptionToken _toggleToken;

        void Awake()
        {
            // The subscription lasts as long as this object and is disposed in OnDestroy.
            _toggleToken = ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<TogglePuzzleResetButtonMessage>(OnTogglebutton);    
        }

        void OnDestroy()
        {
            _toggleToken.Dispose();
        }

        /// <summary>
        /// The animator's IsActive flag shows or hides the button; the sending puzzle is stored
        /// even when the button is being hidden.
        /// </summary>
        void OnTogglebutton(TogglePuzzleResetButtonMessage obj)
        {
            ResetButton.gameObject.GetComponent<Animator>().SetBool("IsActive",obj.Show);
            _currentPuzzle = obj.Puzzle;
        }

        public void ResetPuzzle()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish<ShowPopupMessage>(new ShowTextMessage(
                this,
                Loca.Get("popup_reset_puzzle_content"),
                Loca.Get("popup_reset_puzzle_title"),
                "icon_lever_gold",
                new NotificationButton[] {
                    new NotificationButton(Loca.Get("button_reset_puzzle"), OnConfirm, NotificationButtonType.Blue),
                    new NotificationButton(Loca.Get("button_solve_puzzle"), OnSolve, NotificationButtonType.Blue)
                },
                false,
                null
            ));
        }

        /// <summary>
        /// The price is the base buy option plus Level times the level factor: a base amount of 50
        /// with level 3 and factor 10 gives 80. The option is cloned so the shared base price is
        /// not changed. The open popup is closed before the confirmation appears, and the payment
        /// runs only if the player confirms.
        /// </summary>
        void OnSolve(INotification not)
        {
            IPrice option = ServiceLocator.Instance.GetService<IPaymentManager>().GetBuyOption("solve_puzzle_base_price").Clone();
            int levelFactor = (int)ServiceLocator.Instance.GetService<IGameConstants>().GetNumber("solve_puzzle_level_factor");
            option.Amount += (uint)(_currentPuzzle.Data.Level * levelFactor);
            SolvePuzzleRequest request = new SolvePuzzleRequest(option, _currentPuzzle);
            ServiceLocator.Instance.GetService<IMessageBus>().Publish<CloseCurrentPopupMessage>(new CloseCurrentPopupMessage(this, false));
            request.ShowConfirmationPopup(Loca.Get("popup_solve_puzzle_title"), Loca.Get("popup_solve_puzzle_content"), (_) =>
            {
                ServiceLocator.Instance.GetService<IPaymentManager>().ExecuteRequest(request);
            }, "icon_lock", null, "alert_button_yes");
        }

        void OnConfirm(INotification not)
        {
                _currentPuzzle.Reset();
        }

    }


    /// <summary>
    /// Carries the show flag and the puzzle provider that sent it; the sender is also exposed as
    /// Puzzle.
    /// </summary>
    internal class TogglePuzzleResetButtonMessage : MessageBase
    {
        public TogglePuzzleResetButtonMessage(PuzzleDataProvider sender, bool show) : base(sender)
        {
            Show = show;
            Puzzle = sender;
        }

        public bool Show { get; private set; }
        public PuzzleDataProvider Puzzle { get; private set; }
    }
}
