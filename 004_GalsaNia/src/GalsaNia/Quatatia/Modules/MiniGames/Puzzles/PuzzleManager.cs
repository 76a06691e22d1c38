/*
 * Collects puzzle definitions from loaded world chunks, shifts them by the chunk's offset, and
 * turns them into park puzzles once park data is available. OnWorldLoaded queues each new puzzle
 * in _puzzles. OnParkReceived (unless an instance switch is running) and OnParkSwitched call
 * CreatePuzzles, which runs a CreatePuzzleCommand for each queued puzzle missing from the current
 * park and then empties the queue. After a switch, puzzle entities whose data is marked solved are
 * also put into their solved state.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Terrain.Messages;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Commands;
using System;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Core.Application;
using UnityEngine;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Terrain.Navigation;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles {
    public class PuzzleManager : InitializableService {
        /// <summary>
        /// Puzzles from loaded worlds that are waiting to be created; every CreatePuzzles call
        /// empties it.
        /// </summary>
        List<VOPuzzle> _puzzles;
        IInstanceManager _instanceManager;

        public PuzzleManager (IMessageBus messageBus, IInstanceManager instanceManager) : base (messageBus) {
            _instanceManager = instanceManager;
        }

        /// <summary>
        /// Registers the binary formatters for puzzles, puzzle parts, triggerables and dependencies
        /// with BinarySerializer.
        /// </summary>
        public static void RegisterFormatters () {
            BinarySerializer.RegisterFormatter (new VOPuzzleValueFormatter ());
            BinarySerializer.RegisterFormatter (new IPuzzlePartValueFormatter ());
            BinarySerializer.RegisterFormatter (new VOTriggerableValueFormatter ());
            BinarySerializer.RegisterFormatter (new VOPuzzleDependencyValueFormatter ());
        }

        protected override void InitializeSelf () {
            AddSubscribtionForCleanup (_bus.Subscribe<WorldLoadedMessage> (OnWorldLoaded));
            AddSubscribtionForCleanup (_bus.Subscribe<ParkReceivedMessage> (OnParkReceived));
            AddSubscribtionForCleanup (_bus.Subscribe<ParkSwitchedMessage> (OnParkSwitched));

            _puzzles = new List<VOPuzzle> ();

            IsInitializedSelf = true;
        }

        protected override void DeInitializeSelf () {}

        void OnWorldLoaded (WorldLoadedMessage msg) {
            // Add new puzzles
            if (msg.World.Puzzles != null) {
                foreach (VOPuzzle puzzle in msg.World.Puzzles) {
                    // A puzzle whose id is already queued is skipped entirely, so loading the same
                    // world again neither duplicates it nor shifts its position a second time.
                    if (!_puzzles.Any (e => e.Id == (string)puzzle.Id)) {
                        AdjustPuzzlePosition (puzzle, msg);
                        _puzzles.Add (puzzle);
                    }
                }
            }
        }

        /// <summary>
        /// Moves a puzzle from world-local to global coordinates: world X adds to cell X and world
        /// Z is subtracted from cell Y, while the player reset position is a world vector and gets
        /// +Z. With OffsetX 10 and OffsetZ 5, cell (2,3) becomes (12,-2) and reset position (1,0,1)
        /// becomes (11,0,6). CellZ is left alone.
        /// </summary>
        void AdjustPuzzlePosition (VOPuzzle puzzle, WorldLoadedMessage msg) {
            puzzle.CellX += msg.OffsetX;
            puzzle.CellY += -msg.OffsetZ;
            puzzle.PlayerResetPosition += new Vector3 (msg.OffsetX, 0, msg.OffsetZ);

            foreach (IPuzzlePart part in puzzle.Parts) {
                part.CorrectPosition (msg.OffsetX, -msg.OffsetZ);
            }

            foreach (VOTriggerable to in puzzle.TriggeredObjects) {
                to.CellX += msg.OffsetX;
                to.CellY -= msg.OffsetZ;
            }
        }

        void OnParkSwitched (ParkSwitchedMessage obj) {
            CreatePuzzles ();
            CheckPuzzlesSolved ();
        }

        /// <summary>
        /// Applies the stored Solved flag to live puzzle entities: each PUZZLES entity whose
        /// PuzzleDataProvider data says solved gets Solve() called. Entities without that module
        /// are skipped, which includes those carrying a PuzzlePartDataProvider, since that module
        /// also reports the PUZZLES type.
        /// </summary>
        void CheckPuzzlesSolved () {
            // Check if solved
            var entities = ServiceLocator.Instance.GetService<IInstanceManager> ().Current.EntityManager.GetEntitiesOfType (GameEntityTypeStone.PUZZLES).ToList ();
            foreach (GameEntity entity in entities) {
                PuzzleDataProvider puzzleProvider = entity.GetModule<PuzzleDataProvider> ();
                if (puzzleProvider != null && puzzleProvider.Data.Solved) {
                    entity.GetModule<PuzzleDataProvider>().Solve();
                }
            }
        }

        void OnParkReceived (ParkReceivedMessage obj) {
            // During an instance switch, creation is left to OnParkSwitched, which also applies
            // solved states.
            if (!_instanceManager.Switching) {
                CreatePuzzles ();
            }
        }

        void CreatePuzzles () {
            // create puzzle if not already created
            if (_puzzles.Count > 0) {
                foreach (VOPuzzle puzzle in _puzzles) {
                    // Puzzles already present in the current park data are not created again; the
                    // ids are compared as strings.
                    if (!_instanceManager.Current.ParkManager.ParkData.Puzzles.Any (e => e.Id == (string)puzzle.Id)) {
                        CreatePuzzleCommand createPuzzleCommand = new CreatePuzzleCommand (puzzle);
                        createPuzzleCommand.Execute ();
                    }
                }
            }

            // The queue is cleared whether or not anything was created, so each queued puzzle is
            // considered once per world load.
            _puzzles.Clear ();
        }
    }
}
