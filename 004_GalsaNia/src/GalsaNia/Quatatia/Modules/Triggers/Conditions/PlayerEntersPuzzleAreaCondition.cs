/*
 * Trigger condition that counts how often the puzzle reset button is asked to be shown, which
 * PuzzleDataProvider does when the player enters an unsolved puzzle's area. Hide messages are
 * ignored, and CalcProgress always returns 0.
 */
using System;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    using Core.Messages;
    using Core.Service;
    using Messages;
    using Modules.Agents;
    using Modules.Mongo;
    using Modules.Player;
    using Park;
    using UnityEngine;
    using Core;
    using Core.Game;
    using Commands;
    using Modules.MiniGames.Puzzles.Scripts;
    using GalsaNia.Quatatia.Modules.MiniGames.Puzzles;

    public class PlayerEntersPuzzleAreaCondition : VOCondition
    {
        public PlayerEntersPuzzleAreaCondition()
        {
        }

        protected override int CalcProgress()
        {
            return 0;
        }

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<TogglePuzzleResetButtonMessage>(OnTogglePuzzleButton));
        }

        void OnTogglePuzzleButton(TogglePuzzleResetButtonMessage obj)
        {
            if (obj.Show)
            {
                Progress++;
            }
        }
    }
}
