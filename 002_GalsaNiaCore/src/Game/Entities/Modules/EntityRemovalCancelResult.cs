/*
 * Describes whether an entity may be removed and a text explaining why not. Empty is one shared
 * result that always allows removal and gives no reason.
 */
using System;

namespace GalsaNia.Core.Game.Entities.Modules
{
    public abstract class EntityRemovalCancelResult
    {
        public static readonly EntityRemovalCancelResult Empty = new EmptyResult();

        public abstract bool CanEntityBeRemoved { get; }
        public abstract String ReasonDisplay { get; }

        /// <summary>
        /// Backing type for Empty: removal allowed, ReasonDisplay null.
        /// </summary>
        class EmptyResult : EntityRemovalCancelResult
        {
            public override bool CanEntityBeRemoved
            {
                get
                {
                    return true;
                }
            }

            public override string ReasonDisplay
            {
                get
                {
                    return null;
                }
            }
        }
    }
}
