/*
 * Exposes a settable GameEntity reference to an enclosure for implementing modules.
 */
using GalsaNia.Core.Game.Entities;

public interface IEnclosureObjectModule
{
    GameEntity EnclosureEntity { get; set; }
}
