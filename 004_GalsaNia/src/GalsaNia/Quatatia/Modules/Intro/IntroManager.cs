using System;
using GalsaNia.Core.Application;
using GalsaNia.Core.Environment;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Environment;
using GalsaNia.Quatatia.Factories;
using GalsaNia.Quatatia.Modules.Item.Commands;
using GalsaNia.Quatatia.Modules.Items.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.PP.Scripts;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Utils;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Modules.Items.Blueprints;
using GalsaNia.Quatatia.Modules.Park.Commands;
using GalsaNia.Quatatia.Modules.Renovation.Scripts.Commands;
using GalsaNia.Quatatia.Modules.Skaters.Scripts;
using GalsaNia.Quatatia.Modules.Time.Scripts;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Item.Loot;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Park;
using UnityEngine;
using GalsaNia.Quatatia.Scripts;
using GalsaNia.Quatatia.Modules.Events;
using GalsaNia.Code.Scripts.Tracking;
using AppendToArray=GalsaNia.Quatatia.Modules.Mongo.AppendToArray;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Modules.NPCs.Scripts;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Code.Scripts.Time;

namespace GalsaNia.Quatatia.Modules.Intro
{
    public class IntroManager : InitializableService, IIntroManager
    {

        private IUserManager _userManager;

        public IntroManager(IMessageBus bus, IUserManager userManager) : base(bus)
        {
            this._userManager = userManager;
        }

        public bool GameStarted
        {
            get;
            private set;
        }

        /// <summary>
        /// Priority value reported to the service initialization order.
        /// </summary>
        public override int PriorityNum
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Clears the started flag so a later initialization begins from a not-started state.
        /// </summary>
        protected override void DeInitializeSelf()
        {
            GameStarted = false;
        }

        protected override void InitializeSelf()
        {
            // Both subscriptions are registered for cleanup, so they are released when the service
            // is deinitialized.
            AddSubscribtionForCleanup(_bus.Subscribe<IntroFinishedMessage>(OnIntroFinished));
            AddSubscribtionForCleanup(_bus.Subscribe<GameStartMessage>(OnGameStarted));

            // A player who has not finished the intro gets the intro started here and the service
            // is left uninitialized; IsInitializedSelf becomes true only in OnIntroFinished. A
            // returning player is initialized at once.
            if (!_userManager.User.FinishedIntro)
            {
                _bus.Publish(new StartIntroMessage(this));
            }
            else
            {
                IsInitializedSelf = true;
            }
        }

        private void OnGameStarted(GameStartMessage obj)
        {
            GameStarted = true;
        }


        /// <summary>
        /// Handles the end of the opening sequence: records the chosen gender and name through
        /// IntroFinishedCommand, and only then marks the service initialized, so a new player's
        /// initialization stays pending until this message arrives.
        /// </summary>
        private void OnIntroFinished(IntroFinishedMessage msg)
        {
            var command = new IntroFinishedCommand(_userManager, msg.SelectedGender, msg.PlayerName);
            command.Execute();
            IsInitializedSelf = true;
        }
    }

}
