/*
 * Per-park simulation state holding the last sim tick and update time from the server, plus
 * ParkStateData. Assigning ParkStateData notifies the onDataReceived callback.
 */
using System;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Park.Simulation
{
    public class ParkState
    {
        public OnDataReceived onDataReceived;

        private ParkStateData _data;
        public DateTime LastSimUpdate { get; set; }
        public int LastSimTick { get; set; }
        public bool NewDay { get; set; }

        public ParkStateData ParkStateData
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                // The callback fires on every assignment, even when the same value or null is set.
                if (onDataReceived != null)
                {
                    onDataReceived();
                }
            }
        }
    }
}
