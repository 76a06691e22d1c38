/*
 * Test of SequenceMachine with four AbortState steps whose wait and timeout times differ. Init
 * builds the machine once and records progress, completion and abort events as text. StartTest
 * resets and runs it, and the extra editor prints the recorded steps. Init must be pressed before
 * StartTest, since _myMachine is created only there.
 */
using System.Collections.Generic;
using UnityEngine;

using GalsaNia.Quatatia.Sequencer;
using GalsaNia.Quatatia.Sequencer.States;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Test.SequencerTest;

namespace GalsaNia.Quatatia.Modules.Test
{
    public class TimedSequenceTest : TestClass
    {
        SequenceMachine _myMachine;
        List<string> _currentRun = new List<string>();

        public override void Init()
        {
            base.Init();

            // Pairs of (wait, max runtime). (1,2) finishes in time, (2,1) times out, and (2,2)
            // races its wait against its timer.
            _myMachine = new SequenceMachine(new AbstractSequencerState[] {
                                             new AbortState(1, 2),
                                             new AbortState(2, 2),
                                             new AbortState(2, 1),
                                             new AbortState(1, 2)
                                            }, "test");
            _myMachine.OnAbort += OnAbort;
            _myMachine.OnComplete += OnComplete;
            _myMachine.OnProgress += OnProgress;
        }

        public override void StartTest()
        {
            // A fresh list per run, so the editor shows only the latest run.
            _currentRun = new List<string>();
            // Reset before Run, so the test can be started repeatedly.
            _myMachine.Reset();
            _myMachine.Run();

        }

        private void OnProgress(int obj)
        {
            _currentRun.Add("CurrentState:" + obj);
        }

        private void OnComplete()
        {
            _currentRun.Add("Completed");
        }

        private void OnAbort()
        {
            _currentRun.Add("Failed");
        }

        public override void DrawAdditionalEditor()
        {
            base.DrawAdditionalEditor();

            GUILayout.Label("CurrentRun:");

            foreach (var step in _currentRun)
            {
                GUILayout.Label(step);
            }
        }
    }
}
