/*
 * Keeps a UI widget in step with decoration progress and dwarf living space. Awake fetches the bus
 * and the managers from the service locator and subscribes to four messages. Each handler calls
 * Refresh, which rebuilds the progress bar and the space icons from current manager and park data
 * rather than from the message contents. The tokens are kept so that OnDestroy can dispose every
 * subscription. Refresh is not called from Awake, so the display stays as set in the scene until
 * the first message arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Inhabitants;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Modules.Decoration.Messages;
using GalsaNia.Quatatia.Modules.Inhabitants.Messages;
using GalsaNia.Quatatia.Modules.Tips.Messages;

namespace GalsaNia.Quatatia.Modules.Decoration {
    public class DecorationWidget : MonoBehaviour {
        
        public GameObject DwarfUIContainer;
        public ProgressBar DecorationProgress;
        public GameObject SpaceAvailableIcon;
        public GameObject SpaceFullIcon;
        public Text LivingSpaceText;

        private IMessageBus _eventBus;
        /// <summary>
        /// Holds one token per subscription made in Awake; OnDestroy disposes all of them together.
        /// </summary>
        private List<MessageSubscriptionToken> _tokens = new List<MessageSubscriptionToken>();
        private IInstanceManager _instanceManager;
        private GalsaNia.Quatatia.Modules.Inhabitants.IInhabitantsManager _inhabitantsManager;
        private GalsaNia.Quatatia.Modules.Decoration.IDecorationManager _decoManager;

        private void Awake() {
            IServiceLocator locator = ServiceLocator.Instance;
            _eventBus = locator.GetService<IMessageBus>();
            _tokens.Add(_eventBus.Subscribe<DecorationValueChangedMessage>(OnDecorationValueChanged));
            _tokens.Add(_eventBus.Subscribe<LivingSpaceIncreasedMessage>(OnLivingSpaceIncreased));
            _tokens.Add(_eventBus.Subscribe<CompleteParkHandledMessage>(OnParkHandled));
            _tokens.Add(_eventBus.Subscribe<ParkSwitchedMessage>(OnParkSwitched));
            _instanceManager = locator.GetService<IInstanceManager>();
            _inhabitantsManager = locator.GetService<IInhabitantsManager>();
            _decoManager = locator.GetService<IDecorationManager>();
        }

        private void OnDestroy() {
            foreach (MessageSubscriptionToken token in _tokens) {
                token.Dispose();
            }
        }

        public void OnClick() {
            _eventBus.Publish(new ShowTipMessage(this, "tip_dwarf"));
        }

        private void OnParkSwitched(ParkSwitchedMessage obj) {
            Refresh();
        }
        
        private void OnParkHandled(CompleteParkHandledMessage obj) {
            Refresh();
        }

        private void OnLivingSpaceIncreased(LivingSpaceIncreasedMessage obj) {            
            Refresh();
        }

        private void OnDecorationValueChanged(DecorationValueChangedMessage obj) {            
            Refresh();
        }

        /// <summary>
        /// Both counts are read from the Main instance's park data at each access, and the tooltip
        /// trigger reads them too.
        /// </summary>
        public int MaxDwarfInhabitants {
            get { return _instanceManager.Main.ParkManager.ParkData.MaxDwarfInhabitants; }
        }

        public int CurrentDwarfInhabitants {
            get { return _instanceManager.Main.ParkManager.ParkData.CurrentDwarfInhabitants; }
        }

        /// <summary>
        /// Every scene reference it touches is null-checked, so any of them may be left unassigned.
        /// </summary>
        private void Refresh() {
            if (DwarfUIContainer != null) {
                // The container shows only while the main instance is active, but the rest of
                // Refresh still runs and still reads the Main park.
                DwarfUIContainer.gameObject.SetActive(_instanceManager.IsMain);
            }

            if (DecorationProgress != null) {
                DecorationProgress.MaxAmount = _inhabitantsManager.GetDecoValueForNextDwarf();
                // CurrentAmount is the value gained past the previous dwarf's threshold: a total
                // of 18 with 10 needed for the previous dwarf sets it to 8.
                DecorationProgress.CurrentAmount = _decoManager.CurrentDecoValue - _inhabitantsManager.DecoValueNeededForPreviousDwarf;
            }

            // At or over capacity counts as full, so 4 current of 4 max shows SpaceFullIcon and
            // hides SpaceAvailableIcon.
            if (_instanceManager.Main.ParkManager.ParkData.CurrentDwarfInhabitants >= _instanceManager.Main.ParkManager.ParkData.MaxDwarfInhabitants) {
                if (SpaceFullIcon != null) {
                    SpaceFullIcon.SetActive(true);
                }

                if (SpaceAvailableIcon != null) {
                    SpaceAvailableIcon.SetActive(false);
                }
            } else {
                if (SpaceFullIcon != null) {
                    SpaceFullIcon.SetActive(false);
                }

                if (SpaceAvailableIcon != null) {
                    SpaceAvailableIcon.SetActive(true);
                }
            }
        }
    }
}
