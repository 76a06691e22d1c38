/*
 * Trigger action that stops the player's movement and requests a cutscene over the message bus.
 * The cutscene is placed either at a named world trigger or at a grid cell.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Atmo;
using GalsaNia.Quatatia.Modules.Cutscenes;
using GalsaNia.Quatatia.Modules.Cutscenes.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
    public class StartCutsceneAction : VOAction, IAction
    {
        public StartCutsceneAction()
        {
        }

        public string cutscene_name { get; set; }

        public int cell_x { get; set; }
        public int cell_y { get; set; }
        public int cell_z { get; set; }
        /// <summary>
        /// When true, the cell fields are ignored and world_trigger_identifier chooses the
        /// position.
        /// </summary>
        public bool start_at_worldtrigger_position { get; set; }
        public string world_trigger_identifier { get; set; }

        public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
        {
            PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.StopMovement();
            if (start_at_worldtrigger_position)
            {
                var worldTrigger = ServiceLocator.Instance.GetService<IAtmoManager>().GetWorldTrigger(world_trigger_identifier);
                // The request carries no actors, so none of the cutscene's placeholders are bound.
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new StartCutsceneMessage(cutscene_name, worldTrigger.transform.position, this));
            }
            else
            {
            // Cell y maps to negative world z and cell z maps to world y. For example, cell (3, 5,
            // 2) gives the position (3, 2, -5).
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new StartCutsceneMessage(cutscene_name, new Vector3(cell_x, cell_z, -cell_y), this));
            }
        }
    }
}
