/*
 * Runs the intro's character-selection screen as a small state machine over SelectionState. Clicks
 * from the intro characters move it from Start to SelectingBoy or SelectingGirl. In those states
 * the welcome panel gives way to the name form and a camera animation plays. Each animation
 * started here raises _playingAnims and its completion callback lowers it; CheckState only
 * advances the state once the count is back to zero. Confirming or cancelling goes through
 * ReturnToStart, which then either reopens Start or, with a chosen gender, plays the leave
 * cutscene and reports completion to IntroController. Setup must run before any click, since every
 * state change reaches the controller.
 */
using GalsaNia.Animations;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Player;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Intro
{
	public class CharacterSelection : MonoBehaviour
	{
		public enum SelectionState
		{
			Start,
			ReturnToStart,
			SelectingBoy,
			SelectedBoy,
			SelectingGirl,
			SelectedGirl,
			LeaveGirl,
			LeaveBoy,
		}
		
		public RectTransform Welcome;
		public RectTransform Selection;
		public InputField NameInput;
		public Button ButtonConfirm;

		private SelectionState _currentState;
		private IntroController _controller;
		/// <summary>
		/// Number of completion callbacks still outstanding from PlayAnim and ChangeAnimState.
		/// </summary>
		private int _playingAnims;
		/// <summary>
		/// Stays null until OnConfirm; CheckState uses it to tell a confirmed choice from a cancel
		/// or back-out.
		/// </summary>
		private Gender? _chosenGender;
		
		private void Awake()
		{
			_chosenGender = null;
		}

		public void Setup(IntroController controller)
		{
			_controller = controller;
			ChangeState(SelectionState.Start);
		}


		public void CharacterClicked(IntroCharacter character)
		{
			// IntroController keeps this object inactive until its CharacterSelection phase, so
			// earlier clicks are dropped here.
			if (!gameObject.activeInHierarchy)
				return;
			if (_currentState == SelectionState.Start)
			{
				// Characters are matched by reference; clicks on any other IntroCharacter, such as
				// Camera or Box, do nothing here.
				if (character == _controller.Male)
					ChangeState(SelectionState.SelectingBoy);
				else if (character == _controller.Female)
					ChangeState(SelectionState.SelectingGirl);
			}
			else if ((_currentState == SelectionState.SelectedBoy && character == _controller.Male) ||
		  (_currentState == SelectionState.SelectedGirl && character == _controller.Female))
			{
				// Clicking the already selected character again backs out; clicking the other one
				// while something is selected is ignored.
				ChangeState(SelectionState.ReturnToStart);
			}
		}

		private void PlayAnim(IntroCharacter character, string animName)
		{
			_playingAnims++;
			character.SlaveController.PlayAnimation(animName, OnAnimFinished);
		}
		
		private void ChangeAnimState(IntroCharacter character, string newState)
		{
			_playingAnims++;
			character.SlaveController.SetVisualState(newState, OnAnimFinished);
		}

		private void OnAnimFinished(AnimationResult result)
		{
			_playingAnims--;
			CheckState();
		}

		private void CheckState()
		{
			if (_playingAnims == 0)
			{
				switch (_currentState)
				{
					case SelectionState.ReturnToStart:
						// A gender is only set by OnConfirm, so arriving here after OnCancel or a
						// back-out click reopens Start.
						if (_chosenGender != null)
						{
							if (_chosenGender == Gender.Male)
								ChangeState(SelectionState.LeaveBoy);
							else
								ChangeState(SelectionState.LeaveGirl);
						}
						else
							ChangeState(SelectionState.Start);
						break;
					case SelectionState.SelectingBoy:
						ChangeState(SelectionState.SelectedBoy);
						break;
					case SelectionState.SelectingGirl:
						ChangeState(SelectionState.SelectedGirl);
						break;
					case SelectionState.LeaveGirl:
					case SelectionState.LeaveBoy:
						// Hands control back to IntroController once the leave camera animation
						// has finished.
						_controller.CharacterSelectionCompleted();
						break;
				}
			}
		}

		public void ChangeState(SelectionState newState)
		{
			_currentState = newState;
			switch (newState)
			{
				case SelectionState.Start:
					_controller.Male.Arrow.gameObject.SetActive(true);
					_controller.Female.Arrow.gameObject.SetActive(true);
					Welcome.gameObject.SetActive(true);
					break;
				case SelectionState.ReturnToStart:
					Selection.gameObject.SetActive(false);
					PlayAnim(_controller.Camera, "dialogCam_idle");
					break;
				case SelectionState.SelectingGirl:
					Welcome.gameObject.SetActive(false);
					Selection.gameObject.SetActive(true);
					ButtonConfirm.interactable = false;
					NameInput.text = string.Empty;
					_controller.Male.Arrow.gameObject.SetActive(false);
					_controller.Female.Arrow.gameObject.SetActive(false);
					PlayAnim(_controller.Camera, "girlCam_idle");
					break;
				case SelectionState.SelectingBoy:
					Welcome.gameObject.SetActive(false);
					Selection.gameObject.SetActive(true);
					Selection.gameObject.SetActive(true);
					ButtonConfirm.interactable = false;
					NameInput.text = string.Empty;
					_controller.Male.Arrow.gameObject.SetActive(false);
					_controller.Female.Arrow.gameObject.SetActive(false);
					PlayAnim(_controller.Camera, "boyCam_idle");
					break;
				// Selected states start nothing; they wait for a click, a confirm or a cancel.
				case SelectionState.SelectedBoy:
				case SelectionState.SelectedGirl:
					break;
				case SelectionState.LeaveBoy:
					Selection.gameObject.SetActive(false);
					_controller.SoundManager.PlaySound("won_intro_p1");
					// From here the box follows the chosen character's controller as its master.
					_controller.Box.SlaveController.SetMasterController(_controller.Male.SlaveController);
					PlayAnim(_controller.Camera, "dialogCam_ts_choosedBoy");
					ServiceLocator.Instance.GetService<Dialogues.IDialogueManager>().StartDialogue(ServiceLocator.Instance.GetService<Dialogues.IDialogueManager>().GetDialogueById("cutscene_male_chosen_1").text, _controller.Camera.GetComponentInChildren<Camera>());
					break;
				case SelectionState.LeaveGirl:
					Selection.gameObject.SetActive(false);
					_controller.SoundManager.PlaySound("won_intro_p1");
					_controller.Box.SlaveController.SetMasterController(_controller.Female.SlaveController);
					PlayAnim(_controller.Camera, "dialogCam_ts_choosedGirl");
					ServiceLocator.Instance.GetService<Dialogues.IDialogueManager>().StartDialogue(ServiceLocator.Instance.GetService<Dialogues.IDialogueManager>().GetDialogueById("cutscene_female_chosen_1").text, _controller.Camera.GetComponentInChildren<Camera>());
					break;
			}
		}

		public void OnInputChanged()
		{
			// Whitespace-only names keep Confirm disabled, e.g. "  " trims to length 0; the name
			// passed on in OnConfirm is the untrimmed text.
			var val = NameInput.text.Trim();
			ButtonConfirm.interactable = val.Length > 0;
		}

		public void OnConfirm()
		{
			// Either boy state maps to Male and every other state to Female, so confirming during
			// SelectingGirl gives Female.
			Gender gender = _currentState == SelectionState.SelectedBoy || _currentState == SelectionState.SelectingBoy ? Gender.Male : Gender.Female;
			_controller.CharacterSelected(gender, NameInput.text);
			_chosenGender = gender;
			// The counter is cleared so ReturnToStart's camera animation counts from zero.
			_playingAnims = 0;
			ChangeState(SelectionState.ReturnToStart);
		}

		public void OnCancel()
		{
			_playingAnims = 0;
			ChangeState(SelectionState.ReturnToStart);
		}

	}
}
