/*
 * Consumable data on a product template: a list of IAction effects, an animation name and
 * MayConsume. MayConsume returns a bool and hands back a reason string through an out parameter,
 * which is always assigned but may be null.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Consumables
{
    public interface IConsumable : IProductTemplateExtension, IExtensionData
    {
        List<IAction> Effects { get; }
        bool MayConsume(out string reason);
        string Animation { get; }
    }
}
