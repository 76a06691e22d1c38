/*
 * Simulation hook: AdvanceSimulation takes a ParkState, and UpdateSimulation takes no arguments.
 */
using GalsaNia.Quatatia.Park.Simulation;

namespace GalsaNia.Quatatia.Park.EntityModules
{
    public interface ISimulationListener
    {
        void AdvanceSimulation(ParkState state);
        void UpdateSimulation();
    }
}
