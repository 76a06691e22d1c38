/*
 * Drives the whole intro scene as an ordered list of IntroPart phases played one at a time.
 * PlayNext pops the next part and starts its animations, dialogues and sounds. A part then ends
 * through one of several signals: animation callbacks counting _animsLeft down to zero, a
 * DialogueFinishedMessage arriving while no animations are pending, the CharacterSelection child
 * calling CharacterSelectionCompleted, or a matching CutsceneFinishedMessage in the End phase.
 * CharacterSelected stores the gender and name that later phases branch on, and once the sequence
 * is empty an IntroFinishedMessage carries them out.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Animations;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Cutscenes.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.User;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Intro
{
	public class IntroController : MonoBehaviour
	{

		public enum IntroPhase
		{
			Start,
			StartDialogue,
			StartDialogueFinished,
			WaitingForCharacterSelection,
			CharacterSelection,
			EndCharacterSelection,
			EndStart,
			End,
		}

		[System.Serializable]
		public class IntroPart
		{
			public IntroPhase Phase;
			public string CutscenePrefix;
		}

		/// <summary>
		/// Phases in inspector order; Awake reverses the list so that the stack built in
		/// PlayFromStart pops them in that same order.
		/// </summary>
		public List<IntroPart> IntroSequence;
		public CharacterSelection Selection;

		public Transform Characters;
		public IntroCharacter Male;
		public IntroCharacter Female;
		public IntroCharacter Camera;
		public IntroCharacter Box;
		public IntroCharacter Chest;
		public IntroCharacter Gordak;
		public GameObject Portal;

		public ISoundManager SoundManager { get; private set; }

		/// <summary>
		/// Bus subscriptions made in Awake and disposed in OnDestroy.
		/// </summary>
		private List<MessageSubscriptionToken> _tokens = new List<MessageSubscriptionToken>();
		/// <summary>
		/// Dialogue ids waiting for ShowDelayedDialogue, consumed first-in first-out.
		/// </summary>
		private Queue<string> _dialogueIds = new Queue<string>();
		private IMessageBus _messageBus;
		private IMusicManager _musicManager;
		private Stack<IntroPart> _currentSequence;
		private IntroPart _currentPart;
		private AnimationRepository _animationRepository;
		/// <summary>
		/// Completion callbacks the current part still expects; dialogue endings only advance the
		/// sequence while this is zero.
		/// </summary>
		private int _animsLeft;
		private float _delaySeconds;

		private string _enteredPlayerName;
		private Gender _selectedGender;

		private GameObject _removeGO;

		private void Awake()
		{
			_messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
			_musicManager = ServiceLocator.Instance.GetService<IMusicManager>();
			SoundManager = ServiceLocator.Instance.GetService<ISoundManager>();
			_animationRepository = ServiceLocator.Instance.GetService<AnimationRepository>();
			_tokens.Add(_messageBus.Subscribe<CutsceneFinishedMessage>(OnCutsceneFinished));
			_tokens.Add(_messageBus.Subscribe<DialogueFinishedMessage>(OnDialogueFinished));
			Selection.gameObject.SetActive(false);
			// Example: [A, B, C] becomes [C, B, A]; the Stack constructor pushes in that order and
			// leaves A on top, so A is played first.
			IntroSequence.Reverse();
		}

		private void Start()
		{
			// Controllers must be initialised before PlayFromStart, because its first phase
			// already sets visual states.
			InitCharacter(Male);
			InitCharacter(Female);
			InitCharacter(Camera);
			InitCharacter(Box);
			InitCharacter(Chest);
			InitCharacter(Gordak);

			PlayFromStart();
		}

		private void InitCharacter(IntroCharacter character)
		{
			// Both controllers of a character share one Mecanim player and the resource provider
			// looked up by its EntityIdentifier.
			var player = character.gameObject.GetComponent<SimpleMecanimAnimationPlayer>();
			var resourceProvider = _animationRepository.GetAnimationResourceProvider(character.EntityIdentifier);
			if (character.Controller != null)
				character.Controller.Initialize(player, resourceProvider, new SimpleAutoAnimationFilter());
			if (character.SlaveController != null)
				character.SlaveController.Initialize(player, resourceProvider, new SimpleAutoAnimationFilter());
		}

		private void OnCutsceneFinished(CutsceneFinishedMessage msg)
		{
			if (_currentPart == null)
				return;
			if (_currentPart.Phase == IntroPhase.End)
			{
				// The id is the prefix followed by the enum name, so a prefix P with a male choice
				// matches only "PMale".
				if (_currentPart.CutscenePrefix + _selectedGender == msg.CutsceneId)
					PlayNext();
			}
		}

		private void PlayFromStart()
		{
			_currentSequence = new Stack<IntroPart>(IntroSequence);
			PlayNext();
		}

		private void PlayNext()
		{
			// Running out of parts ends the intro; clearing _currentPart turns later cutscene and
			// dialogue messages into no-ops.
			if (_currentSequence.Count == 0)
			{
				_messageBus.Publish(new IntroFinishedMessage(this, _selectedGender, _enteredPlayerName));
				_currentPart = null;
				return;
			}
			
			_currentPart = _currentSequence.Pop();
			switch (_currentPart.Phase)
			{
				case IntroPhase.Start:
					// Three callbacks are awaited, one each for boy, girl and camera; the chest's
					// state has no callback and is not counted.
					_animsLeft = 3;
					Gordak.gameObject.SetActive(false);
					Characters.gameObject.SetActive(true);
					_musicManager.SetSoundLoop("attic", 0.5f);
					Male.SlaveController.SetVisualState("stairsBoy", OnAnimFinished);
					Female.SlaveController.SetVisualState("stairsGirl", OnAnimFinished);
					Camera.SlaveController.SetVisualState("stairsCam", OnAnimFinished);
					Chest.SlaveController.SetVisualState("chest_idle");
					break;
				case IntroPhase.StartDialogue:
					// No animations are counted here, so this part ends when the dialogue's
					// DialogueFinishedMessage arrives with _animsLeft at zero.
					ServiceLocator.Instance.GetService<IDialogueManager>().StartDialogue(ServiceLocator.Instance.GetService<IDialogueManager>().GetDialogueById("cutscenene_stairs").text, Camera.GetComponentInChildren<Camera>());
					break;
				case IntroPhase.StartDialogueFinished:
					_animsLeft = 3;
					Male.SlaveController.SetVisualState("dialogBoy", OnAnimFinished);
					Female.SlaveController.SetVisualState("dialogGirl", OnAnimFinished);
					Camera.SlaveController.SetVisualState("waitingCam", OnAnimFinished);
					break;
				case IntroPhase.WaitingForCharacterSelection:
					ServiceLocator.Instance.GetService<IDialogueManager>().StartDialogue(ServiceLocator.Instance.GetService<IDialogueManager>().GetDialogueById("cutscenene_stairs_02").text, Camera.GetComponentInChildren<Camera>());
					break;
				case IntroPhase.CharacterSelection:
					// From here only the camera's controller is driven directly; the other four
					// actors take it as their master.
					Male.SlaveController.SetMasterController(Camera.SlaveController);
					Chest.SlaveController.SetMasterController(Camera.SlaveController);
					Female.SlaveController.SetMasterController(Camera.SlaveController);
					Gordak.SlaveController.SetMasterController(Camera.SlaveController);
					Camera.SlaveController.SetVisualState("dialogCam");
					Characters.gameObject.SetActive(true);
					Selection.gameObject.SetActive(true);
					// This part ends only through CharacterSelectionCompleted; OnDialogueFinished
					// skips it even though the leave states start dialogues.
					Selection.Setup(this);
					break;
				case IntroPhase.EndCharacterSelection:
					// Nothing to play here, so it advances straight to the next part.
					PlayNext();
					break;
				case IntroPhase.EndStart:
					_musicManager.SetSoundLoop("evil", 0.5f);
					SoundManager.PlaySound("won_intro_p2");
					if (_selectedGender == Gender.Male)
					{
						// The part advances when the camera animation finishes or, once the
						// counter is zero, when a dialogue ends.
						_animsLeft = 1;
						Camera.SlaveController.PlayAnimation("IntroMale_Seq01_01", OnAnimFinished);
						ServiceLocator.Instance.GetService<IDialogueManager>().StartDialogue(ServiceLocator.Instance.GetService<IDialogueManager>().GetDialogueById("cutscene_male_chosen_2").text, Camera.GetComponentInChildren<Camera>());
					}
					else
					{
						_animsLeft = 1;
						Camera.SlaveController.PlayAnimation("IntroFemale_Seq01_01", OnAnimFinished);
						ServiceLocator.Instance.GetService<IDialogueManager>().StartDialogue(ServiceLocator.Instance.GetService<IDialogueManager>().GetDialogueById("cutscene_female_chosen_2").text, Camera.GetComponentInChildren<Camera>());
					}
					break;
				case IntroPhase.End:
					Gordak.gameObject.SetActive(true);
					SoundManager.PlaySound("won_intro_p3");
					if (_selectedGender == Gender.Male)
					{
						_animsLeft = 1;
						_removeGO = Female.gameObject;
						Camera.SlaveController.PlayAnimation("IntroMale_Seq01_02", OnAnimFinished);
						ServiceLocator.Instance.GetService<IDialogueManager>().StartDialogue(ServiceLocator.Instance.GetService<IDialogueManager>().GetDialogueById("cutscene_male_chosen_3").text, Camera.GetComponentInChildren<Camera>());
						_dialogueIds.Enqueue("cutscene_male_chosen_4");
						// StartCoroutine runs ShowDelayedDialogue up to its first yield at once,
						// so the first call builds its 3 s wait before _delaySeconds becomes 6;
						// the queued ids then dequeue in order, _4 at about 3 s and _5 at about 6
						// s.
						_delaySeconds = 3f;
						StartCoroutine("ShowDelayedDialogue");
						_dialogueIds.Enqueue("cutscene_male_chosen_5");
						_delaySeconds = 6f;
						StartCoroutine("ShowDelayedDialogue");
					}
					else
					{
						_animsLeft = 1;
						_removeGO = Male.gameObject;
						Camera.SlaveController.PlayAnimation("IntroFemale_Seq01_02", OnAnimFinished);
						ServiceLocator.Instance.GetService<IDialogueManager>().StartDialogue(ServiceLocator.Instance.GetService<IDialogueManager>().GetDialogueById("cutscene_female_chosen_3").text, Camera.GetComponentInChildren<Camera>());
						_dialogueIds.Enqueue("cutscene_female_chosen_4");
						_delaySeconds = 3f;
						StartCoroutine("ShowDelayedDialogue");
						_dialogueIds.Enqueue("cutscene_female_chosen_5");
						_delaySeconds = 6f;
						StartCoroutine("ShowDelayedDialogue");
					}
					break;
			}
		}

		private void OnSlaveAnimCompleted(object sender, AutoAnimationEventArgs e)
		{
			Destroy(_removeGO);
		}

		private void OnDialogueFinished(DialogueFinishedMessage obj)
		{
			// Dialogues during CharacterSelection are ignored because the selection screen
			// advances the sequence itself.
			if (_currentPart != null && _currentPart.Phase != IntroPhase.CharacterSelection && _animsLeft == 0)
				PlayNext();
		}

		public void CharacterSelectionCompleted()
		{
			PlayNext();
		}

		/// <summary>
		/// Called by CharacterSelection on confirm, before the EndStart and End parts read the
		/// gender.
		/// </summary>
		public void CharacterSelected(Gender gender, string playerName)
		{
			_enteredPlayerName = playerName;
			_selectedGender = gender;
		}

		private void OnAnimFinishedRemoveGO(AnimationResult result)
		{
			Destroy(_removeGO);
			OnAnimFinished(result);
		}

		private void OnAnimFinished(AnimationResult result)
		{
			_animsLeft--;
			if (_animsLeft == 0)
			{
				PlayNext();
			}
		}

		public void OnStagingEvent(IntroCharacter character)
		{
			// Reached through IntroCharacter's staging animation event; it only sets the portal
			// animator's isOpen flag.
			Portal.gameObject.GetComponent<Animator>().SetBool("isOpen", true);
		}

		IEnumerator ShowDelayedDialogue()
		{
			yield return new WaitForSeconds(_delaySeconds);
			ServiceLocator.Instance.GetService<IDialogueManager>().StartDialogue(ServiceLocator.Instance.GetService<IDialogueManager>().GetDialogueById(_dialogueIds.Dequeue()).text, Camera.GetComponentInChildren<Camera>());
		}

		public void CharacterClicked(IntroCharacter character)
		{
			// Receives the CharacterClicked message sent upward by IntroCharacter and passes it on
			// to the selection screen.
			Selection.CharacterClicked(character);
		}

		private void OnDestroy()
		{
			_tokens.ForEach(t => { t.Dispose(); });
			_tokens.Clear();
		}
	}
}
