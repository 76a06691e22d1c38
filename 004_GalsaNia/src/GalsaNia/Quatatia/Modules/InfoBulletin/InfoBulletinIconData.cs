/*
 * Serializable pairing of a bulletin type with its icon sprite, editable in the Unity inspector.
 */
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia;
using UnityEngine;
using System;

namespace GalsaNia.Quatatia.Modules.InfoBulletin
{
    [Serializable]
    public class InfoBulletinIconData
    {
        public BulletinType Type;
        public Sprite Icon;
    }
}
