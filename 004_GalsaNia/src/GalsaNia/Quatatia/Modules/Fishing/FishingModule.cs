/*
 * Player entity module that runs a fishing session. When it receives StartFishingMessage, and only
 * if its owner is the local player's entity and no session is running, it builds a four-state
 * SequenceMachine. All states share the spot's data provider and one FishingData record.
 * Completion only drops the sequence. Abort also resets the rod, makes the player attackable
 * again, publishes unlocks for movement and equipment and drops the sequence. Dispose resets the
 * rod and ends the message subscription.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Attachment;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Fishing.Messages;
using GalsaNia.Quatatia.Modules.Fishing.Scripts;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Sequencer;
using GalsaNia.Quatatia.Sequencer.States;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Fishing.Sequencer.States;

namespace GalsaNia.Quatatia.Modules.Fishing
{
    /// <summary>
    /// One instance per session is passed to both the fishing state and the completion state, so
    /// what the first records the second can read.
    /// </summary>
    public class FishingData
    {
        public ICatchableTemplate LastCatch { get; set; }
        public bool LastSuccess { get; set; }
    }

    public class FishingModule : IGameEntityModule, IDisposable
    {
        public static string TOOL_NAME = "tool_fishing_rod";
        /// <summary>
        /// Built from a string literal, so ActivityType must accept conversion from a string.
        /// </summary>
        public static ActivityType[] FishingActivity = new ActivityType[] { "fishing" };

        private GameEntity _owner;
        public GameEntity Owner { get { return _owner; } set { _owner = value; } }

        private IMessageBus _messageBus;
        private FishingSpotDataProvider _dataProvider;

        private FishingData _lastFishing;

        private SequenceMachine _fishingSequence;
        /// <summary>
        /// Holds the subscription tokens that Dispose removes through UnRegister(true).
        /// </summary>
        private HashSet<MessageSubscriptionToken> _tokens = new HashSet<MessageSubscriptionToken>();

        public FishingModule(IMessageBus messageBus)
        {
            _messageBus = messageBus;
            Register();
        }

        private void Register()
        {
            _tokens.Add(_messageBus.Subscribe<StartFishingMessage>(OnStartFishingMessage));
        }

        private void OnStartFishingMessage(StartFishingMessage msg)
        {
            // Each entity that carries this module receives the broadcast, so the player check
            // confines fishing to the local player. The null check drops start requests while a
            // session is still running.
            if (IsActivePlayerModule() && _fishingSequence == null)
            {
                _dataProvider = msg.DataProvidser;
                // A fresh record per session stops one session's catch from leaking into the next.
                this._lastFishing = new FishingData();

                _fishingSequence = CreateFishingSequence();
                // The handlers must be attached before Run so that a sequence which ends at once
                // still reports back.
                _fishingSequence.OnAbort += OnFishingAborted;
                _fishingSequence.OnComplete += OnFishingCompleted;
                _fishingSequence.Run();
            }
        }

        private void OnFishingCompleted()
        {
            _fishingSequence = null;
        }

        private void OnFishingAborted()
        {
            Abort();
        }

        private SequenceMachine CreateFishingSequence()
        {
            return new SequenceMachine(new AbstractSequencerState[] { 
                                                                    new FishingSequencePrepareFishing(),
                                                                    new FishingSequencePrepareRodAndCast(Owner, _dataProvider),
                                                                    new FishingSequenceFishing(_dataProvider, this._lastFishing),
                                                                    new FishingSequenceCompletion(Owner, _dataProvider, this._lastFishing)},
                                                                    "FishingMachine");
        }

        public void Dispose()
        {
            ResetRod();
            UnRegister(true);
        }

        private void Abort()
        {
            ResetRod();
            PlayerModule.Instance.SetMayBeAttacked(true, MayNotBeAttackedReason.Fishing);
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new UnSetMovementLockMessage(this, MovementLockType.Fishing));
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new SetEquipmentLockMessage(this, false));
            this._fishingSequence = null;
        }

        private void ResetRod()
        {
            // If no rod asset is attached under TOOL_NAME, nothing is reset.
            AttachmentModule attachModule = _owner.GetModule<AttachmentModule>();

            GameObject rodgo;
            if (attachModule.AttachedAssets.TryGetValue(TOOL_NAME, out rodgo))
            {
                rodgo.GetComponent<FishingRod>().Reset();
            }
        }

        /// <summary>
        /// With the default false this does nothing; only a call with true unsubscribes and clears
        /// the tokens.
        /// </summary>
        private void UnRegister(bool includePermanentTokens = false)
        {
            if(includePermanentTokens) {
                foreach (var item in _tokens)
                {
                    _messageBus.Unsubscribe(item);
                }
                _tokens.Clear();
            }
        }

        private bool IsActivePlayerModule()
        {
            return Owner.GetModule<PlayerModule>() == PlayerModule.Instance;
        }
    }
}
