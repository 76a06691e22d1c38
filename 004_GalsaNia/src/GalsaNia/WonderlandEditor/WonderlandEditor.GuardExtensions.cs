/*
 * Delegate types that supply lists of valid string values to the editor. GetValidValues looks
 * values up for a given table and column; the other delegates return extensions, waypoints,
 * special offers, tasks or dialogues.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Core.Game;

namespace GalsaNia.WonderlandEditor
{
    public delegate IEnumerable<string> GetValidValues(string tableId, string columnName);
    public delegate List<string> GetValidExtensions();
    public delegate List<string> GetValidWaypoints();
    public delegate List<string> GetValidSpecialOffers();
    public delegate List<string> GetValidTasks();
    public delegate List<string> GetValidDialogues();
}
