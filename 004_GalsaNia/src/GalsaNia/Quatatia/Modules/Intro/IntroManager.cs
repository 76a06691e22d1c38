using System;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Modules.Player;

namespace GalsaNia.Quatatia.Modules.Intro
{
    public class IntroManager : InitializableService, IIntroManager
    {

        private IUserManager _userManager;

        /// <summary>
        /// Set when this initialization started the intro, so the next game start is announced
        /// as the player's first one.
        /// </summary>
        private bool _introStarted;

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
            // The subscriptions are registered for cleanup, so they are released when the service
            // is deinitialized.
            AddSubscribtionForCleanup(_bus.Subscribe<IntroFinishedMessage>(OnIntroFinished));
            AddSubscribtionForCleanup(_bus.Subscribe<GameStartMessage>(OnGameStarted));
            AddSubscribtionForCleanup(_bus.Subscribe<AllInitializedMessage>(OnAllInitialized));

            // A player who has not finished the intro gets the intro started here and the service
            // is left uninitialized; IsInitializedSelf becomes true only in OnIntroFinished. A
            // returning player is initialized at once.
            if (!_userManager.User.FinishedIntro)
            {
                _introStarted = true;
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
        /// All services are up only after the intro has finished, so the game starts here. It is
        /// the first start when this initialization played the intro; a later initialization in
        /// the same session announces an ordinary start.
        /// </summary>
        private void OnAllInitialized(AllInitializedMessage msg)
        {
            bool first = _introStarted;
            _introStarted = false;
            _bus.Publish(new GameStartMessage(this, first));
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
