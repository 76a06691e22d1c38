/*
 * Instant-batch command that works out how long the park was unattended since its last simulation
 * update and grants offline energy for that time. It also resets per-run park state and sends the
 * absent seconds. A response carrying data is parsed and republished as a backend simulation
 * message.
 */
using System;
using System.Collections.Generic;
using static GalsaNia.Core.WebServices.RemoteServices;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Park.Commands
{
    public class UpdateParkSimulationCommand : AbstractCommand
    {
        private const int WORKTICKS = 1;

        private ParkState _parkState;

        private int _absentSeconds;
        private IEnergyManager _energyManager;

        public UpdateParkSimulationCommand(ParkState parkState, IEnergyManager energyManager)
        {
            _parkState = parkState;
            _energyManager = energyManager;
            _batchType = BatchType.Instant;
        }

        public override string CommandName
        {
            get { return "updateParkSimulation"; }
        }

        protected override void ExecuteCommand()
        {
            TimeSpan serverClientDiff = DateUtils.ClientServerTimeDiff;

            // Elapsed time is shifted by the client-server offset and capped at 86400 seconds, one
            // day. There is no lower bound, and a negative result grants no energy below.
            _absentSeconds = Math.Min((int)(DateTime.UtcNow.Subtract(_parkState.LastSimUpdate).Subtract(serverClientDiff).TotalSeconds), 86400);

            // With WORKTICKS at 1, any tick of 0 or more maps to 0, since tick + 1 < 1 is false.
            _parkState.LastSimTick = _parkState.LastSimTick + 1 < WORKTICKS ? _parkState.LastSimTick + 1 : 0;


            //Energieberechnung offline
            float energyPerMinute = Const.Get("energy_gain_per_minute");
            // More than two minutes grants energy per elapsed minute: 300 seconds gives 300 / 60 =
            // 5 minutes of gain. From 50 to 120 seconds grants exactly one minute's worth, and
            // under 50 grants none.
            if (_absentSeconds > 120) {
                _parkState.LastSimTick = 0;
                _energyManager.AddEnergy(_absentSeconds / 60f * energyPerMinute);
            }
            else if (_absentSeconds >= 50) {
                _energyManager.AddEnergy(energyPerMinute);
            }

            ParkStateData parkStateData = new ParkStateData();
            _parkState.ParkStateData = parkStateData;

            DateTime dateNow = DateTime.UtcNow;
            // Only day and month are compared, so the same date one year later does not count as a
            // new day.
            if (_parkState.LastSimUpdate.Day != dateNow.Day || _parkState.LastSimUpdate.Month != dateNow.Month) {
                _parkState.NewDay = true;
            }
            else {
                _parkState.NewDay = false;
            }

            _parkState.LastSimUpdate = DateTime.UtcNow.Subtract(serverClientDiff);
        }

        public override void ActionDone(ExecutionBatchResult result)
        {
            base.ActionDone(result);
            if (result.data != null)
            {
                ParkSimulationResponse response = new ParkSimulationResponse();
                
                Converter.PopulateObject(response, result.data.ToString(Formatting.None));
                _messageBus.Publish(new ParkBackendSimulationMessage(this, response));
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("absent_seconds", _absentSeconds);           
        }
    }
}
