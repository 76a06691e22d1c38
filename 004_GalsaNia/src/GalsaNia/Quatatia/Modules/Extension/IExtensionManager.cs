/*
 * Declares park-extension lookup and unlocking. Extensions are fetched by MongoId, while the
 * user-ownership checks take string ids, either singly or as a sequence. SetPark hands the manager
 * an IPark, and Enabled is writable.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Modules.Extension
{
    public interface IExtensionManager
    {
        IParkExtension GetExtension(MongoId extensionId);
        IEnumerable<IParkExtension> GetExtensions();
        void ExtendPark(IParkExtension extension);
        bool HasUserExtension(string extensionId);
        bool HasUserExtension(IEnumerable<string> extensionIds);

        IEnumerable<IParkExtension> GetUserExtensions();

        /// <summary>
        /// Takes plain x and y cell coordinates with no z, unlike the three-coordinate cell on
        /// IParkExtension.
        /// </summary>
        bool IsPositionUnlocked(int x, int y);
        void SetPark(IPark park);
        IParkExtension UnlockNearestExtension(Cell DropPoint);
        bool Enabled { get; set; }
    }
}
