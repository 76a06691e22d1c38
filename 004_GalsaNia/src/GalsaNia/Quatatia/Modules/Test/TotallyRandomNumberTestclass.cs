/*
 * Editor test for TotallyRandomNumbers. StartTest draws one number, and two buttons draw many. All
 * draws update a histogram of how often each value appeared and a list of the last 10 values, both
 * shown in the editor. Init clears these statistics and re-seeds from the inspector Seed. Mass
 * generate draws 1000 numbers from the current generator. Massmass generate creates a new
 * generator for every seed from 0 up to MassMassMaxSeed and draws MassMassMaxRolls numbers from
 * each. This shows how the first rolls spread across seeds.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Helper;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Test
{
    class TotallyRandomNumberTestclass : TestClass
    {
        /// <summary>
        /// Seeded with the same value as the Seed default, so draws before Init match a freshly
        /// initialised run.
        /// </summary>
        TotallyRandomNumbers _numbers = new TotallyRandomNumbers(12345);
        Dictionary<int, int> _generated = new Dictionary<int,int>();
        public int Max = 21;
        public int ShowMax = 10;
        public int Seed = 12345;
        Queue<string> _theLast10 = new Queue<string>();
        public int MassMassMaxSeed = 10000;
        public int MassMassMaxRolls = 10;

        public override void Init()
        {
            base.Init();
            _generated.Clear();
            _theLast10.Clear();
            _numbers = new TotallyRandomNumbers(Seed);
        }

        public override void StartTest()
        {
            base.StartTest();

            GenerateNumber();
        }

        private void GenerateNumber()
        {
            int num = _numbers.GetNextInt(Max);
            // Adds a zero count the first time a value appears, so the increment below never
            // misses its key.
            if (!_generated.Keys.Contains(num))
            {
                _generated.Add(num, 0);
            }

            _generated[num] += 1;
            _theLast10.Enqueue(num.ToString());

            // Keeps only the newest 10 values: the 11th enqueue drops the oldest.
            if (_theLast10.Count > 10)
            {
                _theLast10.Dequeue();
            }
        }

        public override void DrawAdditionalEditor()
        {
            base.DrawAdditionalEditor();

            GUILayout.Label("Generator:");
            GUILayout.Label(_numbers.ToString());
            GUILayout.Label("_____________________");
            
            if (GUILayout.Button("Mass generate"))
            {
                // The button handlers run while the editor is drawing, so all numbers are
                // generated before the statistics below are shown.
                for (int i = 0; i < 1000; i++)
                {
                    GenerateNumber();
                }
            }

            if (GUILayout.Button("Massmass generate"))
            {
                // With the defaults this draws 10000 × 10 = 100,000 numbers. Afterwards _numbers
                // holds the generator for the last seed, 9999.
                for (int seed = 0; seed < MassMassMaxSeed; seed++)
                {
                    _numbers = new TotallyRandomNumbers(seed);

                    for (int i = 0; i < MassMassMaxRolls; i++)
                    {
                        GenerateNumber();
                    }
                }
            }

            // Sorted so the histogram lists values in ascending order.
            var keys = _generated.Keys.ToList();
            keys.Sort();

            GUILayout.Label("The last 10");
            GUILayout.Label(string.Join(",", _theLast10.ToArray()));
            GUILayout.Label("Stats");
            foreach (var key in keys)
            {
                GUILayout.Label(key + ":" + _generated[key]);
            }
        }
    }
}
