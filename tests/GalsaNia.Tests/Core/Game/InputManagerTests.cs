/*
 * Checks how InputManager hands control between input modes. A recording mode appends one entry
 * per hook call to a list that the test owns, so each test can compare the exact order of cell
 * updates, start, commit, cancel and clean-up calls against the expected sequence. Together the
 * tests cover committing back to the default mode, replacing one mode with another, starting a
 * follow-up mode from inside a commit, a stop through the interface, and filling a start position
 * from the world view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Input;
using Xunit;
using static GalsaNia.Tests.Core.Game.EntityTestKit;

namespace GalsaNia.Tests.Core.Game
{
    public class InputManagerTests
    {
        /// <summary>
        /// Several modes may share one log, which makes their interleaving visible, as in the
        /// replace and hand-over tests.
        /// </summary>
        private class RecordingMode : InputMode
        {
            private readonly string _name;
            private readonly List<string> _log;

            public RecordingMode(string name, List<string> log)
            {
                _name = name;
                _log = log;
            }

            /// <summary>
            /// Runs after the commit entry is logged, so a test can start another mode while this
            /// one is still committing.
            /// </summary>
            public Action OnCommit;

            public override void Start()
            {
                _log.Add(_name + " start");
            }

            protected override void CommitInternal()
            {
                _log.Add(_name + " commit");
                if (OnCommit != null)
                    OnCommit();
            }

            protected override void CancelInternal()
            {
                _log.Add(_name + " cancel");
            }

            protected override void CleanUp()
            {
                _log.Add(_name + " clean up");
            }

            protected override void OnCurrentCellSet(Cell cell, bool changed)
            {
                // A null cell is written as "none", and " changed" is added only when the manager
                // passes the changed flag.
                _log.Add(_name + " cell " + (cell == null ? "none" : cell.ToString()) + (changed ? " changed" : ""));
            }

            public override void OnClicked(Cell cell)
            {
                _log.Add(_name + " clicked " + cell);
            }

            public override bool IsHotZone(Cell cell)
            {
                // Only cells with X above zero count, so the test expects Handles to be true for
                // (1, 0) and false for (0, 1).
                return cell.X > 0;
            }

            /// <summary>
            /// While this mode is active the manager's SchouldScrollAtBorder is true, and it is
            /// false again once the default mode returns.
            /// </summary>
            public override bool ShouldScrollAtBorder
            {
                get { return true; }
            }
        }

        /// <summary>
        /// The manager fills StartPosition after Start, using the cell from its WorldView.
        /// </summary>
        private class PlacingMode : RecordingMode, IStartPositionInputMode
        {
            public PlacingMode(List<string> log) : base("placing", log)
            {
            }

            public Cell StartPosition { get; set; }
        }

        /// <summary>
        /// Always reports (8, 9), so the expected start position is known in advance.
        /// </summary>
        private class FixedView : IWorldPositionProvider
        {
            public Cell GetCurrentWorldViewCell()
            {
                return At(8, 9);
            }
        }

        [Fact]
        public void A_mode_gets_the_input_until_it_is_committed_and_the_default_mode_returns()
        {
            var log = new List<string>();
            var manager = new InputManager();
            var changes = 0;
            manager.OnInputModeChanged += (sender, args) => changes++;
            var building = new RecordingMode("building", log);
            // This cell is set before any mode starts, yet the first log entry shows the new mode
            // receiving it with the changed flag before its Start. Injecting the same cell again
            // afterwards logs no " changed".
            manager.InjectCurrentCell(At(1, 2));

            Assert.True(manager.IsDefaultInputMode());
            manager.StartInputMode(building);
            manager.InjectCurrentCell(At(1, 2));
            manager.InjectClicked(At(3, 3));
            Assert.True(manager.Handles(At(1, 0)));
            Assert.False(manager.Handles(At(0, 1)));
            Assert.True(manager.SchouldScrollAtBorder);
            manager.StopInputMode(InputModeStop.Commit);

            Assert.Equal(new[]
            {
                "building cell (1, 2, 0) changed", "building start", "building cell (1, 2, 0)",
                "building clicked (3, 3, 0)", "building commit", "building clean up"
            }, log);
            Assert.True(manager.IsDefaultInputMode());
            Assert.False(manager.SchouldScrollAtBorder);
            // One change event comes from starting the mode and one from returning to the default
            // mode.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void A_mode_replaced_by_another_is_cancelled_not_committed()
        {
            var log = new List<string>();
            var manager = new InputManager();
            manager.StartInputMode(new RecordingMode("first", log));

            manager.StartInputMode(new RecordingMode("second", log));

            // No cell was ever injected, so each mode sees "none". The first mode is cancelled and
            // cleaned up in full before the second mode gets its cell and starts.
            Assert.Equal(new[] { "first cell none", "first start", "first cancel", "first clean up", "second cell none", "second start" }, log);
        }

        [Fact]
        public void A_mode_that_starts_the_next_one_on_commit_hands_over_to_it()
        {
            var log = new List<string>();
            var manager = new InputManager();
            var pick = new RecordingMode("pick", log);
            var target = new RecordingMode("target", log);
            pick.OnCommit = () => manager.StartInputMode(target);
            manager.StartInputMode(pick);
            // Clearing the log leaves only the entries written while stopping.
            log.Clear();

            manager.StopInputMode(InputModeStop.Commit);

            Assert.Same(target, manager.GetCurrentInputMode());
            // The target starts between pick's commit and pick's clean-up, because OnCommit calls
            // StartInputMode mid-commit. Pick logs no cancel, so the hand-over does not count as a
            // replacement.
            Assert.Equal(new[] { "pick commit", "target cell none", "target start", "pick clean up" }, log);
        }

        [Fact]
        public void A_plain_stop_through_the_interface_cancels()
        {
            var log = new List<string>();
            IInputManager manager = new InputManager();
            manager.StartInputMode(new RecordingMode("mode", log));
            log.Clear();

            // The parameterless stop on IInputManager ends in cancel, not commit.
            manager.StopInputMode();

            Assert.Equal(new[] { "mode cancel", "mode clean up" }, log);
        }

        [Fact]
        public void A_start_position_mode_learns_the_view_cell_after_its_start()
        {
            var log = new List<string>();
            var manager = new InputManager { WorldView = new FixedView() };
            var placing = new PlacingMode(log);

            manager.StartInputMode(placing);

            // The reference comparison relies on At giving the same Cell object for the same
            // coordinates.
            Assert.Same(At(8, 9), placing.StartPosition);
        }
    }
}
