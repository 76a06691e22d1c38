/*
 * Drives one speech bubble for a DialoguePlayer. It hooks the player's text, speaker and stop
 * events and types the current line into the bubble one character per timer tick. Each LateUpdate
 * it places the bubble and its arrow over the speaker. A hidden placeholder Text first receives
 * the full line so Unity's layout shows where it wraps, and those wrap points are replayed as
 * explicit newlines while typing. When a line finishes, a coroutine waits in proportion to its
 * length and advances auto-progress dialogues. Combat end, park switching and application de-init
 * stop or hide the bubble.
 */
using System.Collections;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Dialogues.Scripts
{
    using Messages;

    public class DialogueViewModel : ViewModelBehavior
    {
        /// <summary>
        /// Margin in canvas units that KeepInBounds keeps between the bubble and the root rect's
        /// left, right and top edges.
        /// </summary>
        private const float BUBBLE_THRESHOLD = 50.0f;
        /// <summary>
        /// Seconds of display per shown character once typing ends, with a 2 s floor in
        /// EndDialogueTimer: a 100-character line stays 5 s, and a 20-character line stays 2 s
        /// rather than 1 s.
        /// </summary>
        private const float BUBBLE_DISAPPEAR_AFTER_SECONDS = 0.05f;
        /// <summary>
        /// Interval passed to StartTimer; each tick reveals one character in OnTimerTick.
        /// </summary>
        private const float TEXT_SPEED = 0.02f;

        public GameObject BubbleObject;
        public GameObject BubbleArrow;
        public GameObject ClickArea;
        public Text BubbleText;
        public Text PlaceholderText;
        
        public GameObject ContinueIcon;

        /// <summary>
        /// This object's own rect, used as the canvas bounds in KeepInBounds.
        /// </summary>
        private RectTransform RootCanvasRect;

        private CameraComponent _camera;
        
        public MeshRenderer MRenderer;
        public MeshFilter MFilter;

        /// <summary>
        /// Supplies DialogueCamera, which WorldToViewPortPoint uses to project speaker positions.
        /// </summary>
        private IDialogueManager _dialogueManager;

        /// <summary>
        /// the currently played dialogue.
        /// </summary>
        private DialoguePlayer _player;
        
        /// <summary>
        /// True while a player is attached; it turns false when that player's dialogue stops, on
        /// combat end or on a park switch.
        /// </summary>
        public bool DialogueActive { get { return _player != null; } }
        
        /// <summary>
        /// Registers the bus handlers and resolves the camera, the root rect and the dialogue
        /// manager. The root rect is a cast of this transform, so the bounds math needs a
        /// RectTransform here.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            AddSubscribtionForCleanup(_bus.Subscribe<DeInitializeApplicationMessage>(OnDeInit));
            
            AddSubscribtionForCleanup(_bus.Subscribe<DialoguePlayerStartedMessage>(OnDialoguePlayerStarted));
            AddSubscribtionForCleanup(_bus.Subscribe<ParkSwitchingMessage>(OnParkSwitching));
            AddSubscribtionForCleanup(_bus.Subscribe<CombatWillFinishMessage>(OnCombatFinished));
            
            if (_camera == null)
            {
                _camera = FindObjectOfType<CameraComponent>();
            }
            
            RootCanvasRect = gameObject.transform as RectTransform;
            
            _dialogueManager = _serviceLocator.GetService<IDialogueManager>();
        }

        private void OnCombatFinished(CombatWillFinishMessage obj)
        {
            // Only a dialogue that still has a current speaker is stopped; the player reference is
            // then dropped, so DialogueActive becomes false.
            if(_player != null && _player.CurrentSpeaker != null)
            {
                _player.StopDialogue(false);
                _player = null;
            }
        }

        private void OnParkSwitching(ParkSwitchingMessage obj)
        {
            // Same teardown as on combat end, triggered by a park switch.
            if(_player != null && _player.CurrentSpeaker != null)
            {
                _player.StopDialogue(false);
                _player = null;
            }
        }

        private void OnDialoguePlayerStarted(DialoguePlayerStartedMessage msg)
        {
            // Every started player goes through Init(DialoguePlayer), which replaces any player
            // already attached.
            Init(msg.Player);
        }
        
        protected override void DeInit()
        {
            base.DeInit();
            // Unhooks the current player's events so it holds no delegates into this view after
            // de-init.
            if(_player != null)
            {
                _player.OnNewTextStarted-= OnNewDialogueStarted;
                _player.OnTextFinished -= OnTextFinished;
                _player.OnSpeakerChanged -= OnSpeakerChanged;
                _player.OnDialogueStopped -= OnDialogueStopped;
            }
        }

        public void Init(DialoguePlayer player)
        {
            // Detaching from the previous player first keeps exactly one set of handlers on one
            // player; without it, an old player would keep driving this bubble.
            if (_player != null)
            {
                _player.OnNewTextStarted -= OnNewDialogueStarted;
                _player.OnTextFinished -= OnTextFinished;
                _player.OnSpeakerChanged -= OnSpeakerChanged;
                _player.OnDialogueStopped -= OnDialogueStopped;
            }
            _player = player;
            // player must be non-null, since it is dereferenced right away; these handlers route
            // its text start, text finish, speaker change and stop events to this view.
            _player.OnNewTextStarted+= OnNewDialogueStarted;
            _player.OnTextFinished += OnTextFinished;
            _player.OnSpeakerChanged += OnSpeakerChanged;
            _player.OnDialogueStopped += OnDialogueStopped;
        }

        private void OnDeInit(DeInitializeApplicationMessage msg)
        {
            SetBubbleEnabled(false);
        }

        public void DPadClicked()
        {
            // The D-pad only advances while a player exists and the click area is hidden.
            // SetBubbleEnabled hides the click area for auto-progress templates and whenever the
            // bubble itself is hidden.
            if (_player != null && !ClickArea.activeSelf)
            {
                ProgressDialogue(true);
            }
        }

        public void OnBubbleClicked()
        {
            // Bubble clicks always pass clicked = true through to the player.
            ProgressDialogue(true);
        }

        public void StopDialogue()
        {
            SetBubbleEnabled(false);
        }

        /// <summary>
        /// Asks the player to advance. A false result means there is nothing more to show, so the
        /// bubble is hidden and the player is stopped.
        /// </summary>
        public void ProgressDialogue(bool clicked = false)
        {
            if(BubbleObject == null)
            {
                return;
            }
            if (!_player.ProgressDialogue(false, clicked))
            {
                StopDialogue();
                // The flag passed to the player's StopDialogue is true only when the current text
                // has more than one entry in texts.
                _player.StopDialogue(_player.CurrentDialogueText != null && _player.CurrentDialogueText.texts != null && _player.CurrentDialogueText.texts.Count() > 1);
            }
        }
        
        private void OnSpeakerChanged(IDialogueSpeaker speaker)
        {
            if(BubbleObject == null)
            {
                return;
            }
            // Bubble and arrow take the speaker's color, or white without a speaker. The bubble
            // then pops in again if it carries AppearingEffects.
            if (speaker != null)
            {
                BubbleObject.GetComponent<Image>().color = speaker.SpeakerColor;
                BubbleArrow.GetComponent<Image>().color = speaker.SpeakerColor;
            }
            else
            {
                BubbleObject.GetComponent<Image>().color = Color.white;
                BubbleArrow.GetComponent<Image>().color = Color.white;
            }
            
            var appearingEffects = BubbleObject.gameObject.GetComponent<AppearingEffects>();
            if (appearingEffects != null)
            {
                appearingEffects.PopIn();
            }
        }
        
        private void OnTextFinished(IDialogueText dialogue)
        {
            if(BubbleObject == null)
            {
                return;
            }
            // Writes the whole localized line at once, replacing any partly typed text.
            BubbleText.text = Loca.Get(dialogue.text);
        }

        private void OnDialogueStopped(IDialogueTemplate dialogue, Core.Game.Entities.GameEntity owner)
        {
            // Stop events for other templates are ignored; only the template currently shown tears
            // the bubble down. Handlers are removed before the reference is cleared, so this
            // player can no longer call back into the view.
            if (dialogue == _player.CurrentDialogueText.DialogueTemplate)
            {
                if (BubbleObject == null)
                {
                    return;
                }
                StopTimer();
                SetBubbleEnabled(false);
                // Stopping by name only affects a coroutine started through the string overload,
                // which is how OnTimerTick starts it.
                StopCoroutine("EndDialogueTimer");
                _player.OnNewTextStarted -= OnNewDialogueStarted;
                _player.OnTextFinished -= OnTextFinished;
                _player.OnSpeakerChanged -= OnSpeakerChanged;
                _player.OnDialogueStopped -= OnDialogueStopped;
                _player = null;
            } 
        }

        private void SetBubbleEnabled(bool enabled)
        {
            // Nothing is toggled unless ClickArea is assigned, and the click area is only changed
            // when the player has a current template.
            if (ClickArea != null)
            {
                BubbleObject.SetActive(enabled);
                BubbleArrow.SetActive(enabled);
                if (_player != null && _player.CurrentDialogueText != null && _player.CurrentDialogueText.DialogueTemplate != null)
                {
                    // Auto-progress templates keep the click area hidden even while the bubble
                    // shows, so they advance through EndDialogueTimer or the D-pad rather than a
                    // bubble click; for other templates the click area follows the bubble.
                    ClickArea.SetActive(_player.CurrentDialogueText.DialogueTemplate.auto_progress ? false : enabled);
                }
            }
        }

        private void OnNewDialogueStarted(IDialogueText dialogueText)
        {
            if(BubbleObject == null)
            {
                return;
            }
            // Cancels a pending end timer from the previous line, so it cannot auto-progress past
            // this new line.
            StopCoroutine("EndDialogueTimer");
            SetBubbleEnabled(true);
            if (ContinueIcon != null)
            {
                ContinueIcon.SetActive(false);
            }
            // The placeholder gets the full localized line only for layout measurement; BubbleText
            // starts empty and fills one character per tick.
            PlaceholderText.text = Loca.Get(dialogueText.text);
            StartCoroutine(FindCharLineIndices());
            BubbleText.text = string.Empty;
            StartTimer(TEXT_SPEED);
        }

        private IEnumerator FindCharLineIndices()
        {
            _lineIndexStack = new System.Collections.Generic.Stack<int>();
            _stackCounter = 0;
            yield return new WaitForEndOfFrame();
            _lineIndexStack.Push(int.MaxValue);
            for (int i = PlaceholderText.cachedTextGeneratorForLayout.lineCount - 1; i > 0; i--)
            {
                _lineIndexStack.Push(PlaceholderText.cachedTextGeneratorForLayout.lines[i].startCharIdx);
            }
        }
        
        private System.Collections.Generic.Stack<int> _lineIndexStack;
        /// <summary>
        /// Number of characters typed so far for the current line; compared with the top of
        /// _lineIndexStack to decide where to insert a wrap.
        /// </summary>
        private int _stackCounter;
        
        /// <summary>
        /// While the player's character stack and the wrap stack are both non-empty, one character
        /// is appended per tick, with a newline first when the counter reaches the next wrap index.
        /// With starts 0, 18 and 37, a newline goes in before the 19th character, when the counter
        /// is 18.
        /// </summary>
        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            if (_player.CurrentDialogueTextStack != null && _player.CurrentDialogueTextStack.Count > 0 && _lineIndexStack != null && _lineIndexStack.Count > 0)
            {
                if (_stackCounter == _lineIndexStack.Peek())
                {
                    BubbleText.text += "\n";
                    _lineIndexStack.Pop();
                }
                BubbleText.text += _player.CurrentDialogueTextStack.Pop();
                _stackCounter++;
            }
            else
            {
                // Otherwise typing is done: the continue icon shows if the text has entries in
                // texts, the player is told the line finished, ticking stops, and the end timer
                // starts by name so it can later be stopped by name.
                if (_player.CurrentDialogueText.texts != null && _player.CurrentDialogueText.texts.Count() > 0 &&  ContinueIcon != null)
                {
                    ContinueIcon.SetActive(true);
                }
                _player.FinishDialogueText();
                StopTimer();
                StartCoroutine("EndDialogueTimer");
            }
        }

        private IEnumerator EndDialogueTimer()
        {
            // The character count includes the newlines inserted for wrapping.
            yield return new WaitForSeconds(Mathf.Max(BUBBLE_DISAPPEAR_AFTER_SECONDS * BubbleText.text.ToCharArray().Count(), 2));
            // If the dialogue stopped during the wait, _player is null and nothing happens;
            // otherwise only auto-progress templates advance.
            if(_player != null && _player.CurrentDialogueText != null && _player.CurrentDialogueText.DialogueTemplate.auto_progress)
            {
                ProgressDialogue();
            }
        }


        private void LateUpdate()
        {
            // Repositions only while the bubble is active in the hierarchy. Running in LateUpdate,
            // after Update, means speaker movement from this frame is taken into account.
            if(_player != null && _player.CurrentDialogueText != null && BubbleObject != null && BubbleObject.activeInHierarchy)
                SetBubblePosition();
        }

        private void SetBubblePosition()
        {
            // A missing speaker or a bubble position of exactly zero ends the display, and the
            // bubble is hidden.
            if(_player.CurrentSpeaker == null || _player.BubblePosition == Vector3.zero)
            {
                StopDialogue();
                return;
            }
            // The bubble is anchored 350 canvas units above the projected point, then clamped by
            // KeepInBounds.
            Vector2 pos = WorldToViewPortPoint(_player.BubblePosition);
            (BubbleObject.gameObject.transform as RectTransform).anchoredPosition = new Vector3(pos.x, pos.y + 350.0f, 0);
            KeepInBounds();
            
            RectTransform rect = (BubbleObject.gameObject.transform as RectTransform);
            
            // The arrow follows the speaker's x, clamped to at least one arrow width inside the
            // bubble's horizontal edges. Example: a bubble at x 500 with width 400 and an arrow
            // width of 30 limits the arrow to 330..670.
            float x = pos.x;
            float y = rect.anchoredPosition.y -10;
            
            if(x > rect.anchoredPosition.x + rect.rect.width/2 - (BubbleArrow.transform as RectTransform).rect.width)
            {
                x = rect.anchoredPosition.x + rect.rect.width/2 - (BubbleArrow.transform as RectTransform).rect.width;
            }
            else if(x < rect.anchoredPosition.x - rect.rect.width/2 + (BubbleArrow.transform as RectTransform).rect.width)
            {
                x = rect.anchoredPosition.x - rect.rect.width/2 + (BubbleArrow.transform as RectTransform).rect.width;
            }
            
            // When the bubble is above the speaker, the arrow stays unrotated, 10 units below the
            // bubble's anchor. If clamping pushed the bubble below the speaker, the arrow flips
            // 180 degrees and moves up by the bubble's height plus 10.
            if (rect.anchoredPosition.y > pos.y)
            {
                BubbleArrow.transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                BubbleArrow.transform.rotation = Quaternion.Euler(0, 0, 180);
                y = rect.anchoredPosition.y + rect.rect.height +10 ;
            }
            (BubbleArrow.transform as RectTransform).anchoredPosition = new Vector3(x,y,0);
        }

        /// <summary>
        /// Converts a world point to canvas units by scaling the dialogue camera's 0..1 viewport
        /// coordinates by this rect's size. For example, viewport (0.5, 0.25) on a 1920x1080 rect
        /// gives (960, 270).
        /// </summary>
        private Vector2 WorldToViewPortPoint(Vector3 worldPos)
        {
            Vector2 canvasPosAbs = _dialogueManager.DialogueCamera.WorldToViewportPoint(worldPos);
            canvasPosAbs.x *= (gameObject.transform as RectTransform).rect.width;
            canvasPosAbs.y *= (gameObject.transform as RectTransform).rect.height;
            return canvasPosAbs;
        }
        
        /// <summary>
        /// Clamps the bubble, treating its width as centered on its anchor. Horizontally it stays
        /// BUBBLE_THRESHOLD inside the root rect. Vertically it keeps its height plus 110 above the
        /// bottom and its height plus the threshold below the top. Example: root width 1920, bubble
        /// width 400 at x 1800 gives 1800+200+50 &gt; 1920, so x becomes 1920-200-50 = 1670. Every
        /// check reads the original position, so if both sides of one axis fail, the later
        /// assignment wins.
        /// </summary>
        protected void KeepInBounds()
        {
            RectTransform activeRect = BubbleObject.gameObject.transform as RectTransform;
            Vector3 pos = activeRect.anchoredPosition;
            if (activeRect.anchoredPosition.x + activeRect.rect.width / 2 + BUBBLE_THRESHOLD > RootCanvasRect.rect.width)
            {
                pos.x = RootCanvasRect.rect.width - activeRect.rect.width / 2 - BUBBLE_THRESHOLD;
            }
            if (activeRect.anchoredPosition.x - activeRect.rect.width / 2 - BUBBLE_THRESHOLD < 0)
            {
                pos.x = 0 + activeRect.rect.width / 2 + BUBBLE_THRESHOLD;
            }
            if (activeRect.anchoredPosition.y - activeRect.rect.height - 110f < 0)
            {
                pos.y = 0 + activeRect.rect.height + 110f;
            }
            if (activeRect.anchoredPosition.y + activeRect.rect.height + BUBBLE_THRESHOLD > RootCanvasRect.rect.height)
            {
                pos.y = RootCanvasRect.rect.height - activeRect.rect.height - BUBBLE_THRESHOLD;
            }

            activeRect.anchoredPosition = pos;
        }
    }
}
