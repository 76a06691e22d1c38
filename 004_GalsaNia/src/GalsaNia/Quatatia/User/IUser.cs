/*
 * Gives access to a user account: Mongo id, role, name, settings, intro state, experience and
 * level, advisor, loot tables, combat data, payment id and support id. Only Username,
 * FinishedIntro and SupportId can be written through this interface.
 */
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Loot;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.User
{
    public interface IUser
    {
        MongoId Id { get; }

        UserRole Role { get; }

        string Username { get; set; }

        ISettings Settings { get; }
                
        bool FinishedIntro { get; set; }

        long CurrentXp { get; }

        int CurrentLevel { get; }

        VOAdvisor Advisor { get; }       
     
        List<VOLootTable> LootTables { get; }        
        
        IEquippableCombatantData CombatData { get; }
       
        long PaymentId { get; }

        string SupportId { get; set; }
    }   
}
