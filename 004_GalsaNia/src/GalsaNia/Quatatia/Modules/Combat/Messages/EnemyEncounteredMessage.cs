/*
 * Bus message carrying the sender and the EnemyDataProvider of the encountered enemy, exposed
 * read-only.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Enemies;

namespace GalsaNia.Quatatia.Modules.Combat.Messages {
    public class EnemyEncounteredMessage : MessageBase {
        public EnemyEncounteredMessage(object sender, EnemyDataProvider encounteredEnemy) : base(sender) {
            EncounteredEnemy = encounteredEnemy;
        }

        public EnemyDataProvider EncounteredEnemy { get; private set; }
    }
}
