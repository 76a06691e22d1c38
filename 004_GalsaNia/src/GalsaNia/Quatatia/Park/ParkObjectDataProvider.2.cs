/*
 * Entity module that holds a park object's template and server data, and turns creation, update
 * and removal into command objects. Before a create or update it copies the owner's grid cell and
 * rotation into the data, so each command carries the current placement. Server results from the
 * execution batch, on success and on failure alike, are merged back into that same data instance
 * through UpdateData. Subclasses supply the action names and may override the command factories.
 * Sounds play through the owner's SoundModule when one is attached.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Park.Commands;
using GalsaNia.Quatatia.Park.Factories;
using static GalsaNia.Core.WebServices.RemoteServices;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Park
{	
	public class ParkObjectDataProvider : IGameEntityModule, ITemplateNameProviderModule, IGameEntityDataProvider, IExecutionBatchTarget
	{		
		protected VOParkObjectTemplate _template;
		private VOParkObject _data;
		
		private GameEntityType _gameEntityType;
		protected IBatchManager _batchManager;
		
		/// <summary>
		/// These action names are not set in this class, so the commands receive whatever a
		/// subclass assigns.
		/// </summary>
		protected string removalAction;
		protected string updateAction;
		protected string createAction;

		protected string _defaultSound;

		protected ParkObjectDataProvider(GameEntity owner, VOParkObjectTemplate template, VOParkObject deco, GameEntityType type, IBatchManager batchManager)
		{
			_template = template;
			_data = deco;
			_gameEntityType = type;
			_batchManager = batchManager;
			
			Owner = owner;
			// This default sound is given to CreateEntityCommand and is also what the
			// parameterless PlaySound plays.
			_defaultSound = "gebaeude_platzieren_sound";
		}
		
		string ITemplateNameProviderModule.TemplateName { get { return _template.Id; } }

		public GameEntity Owner { get; set; }
		public VOParkObjectTemplate Template { get { return _template; } }
		
		public VOParkObject Data
		{
			get { return _data; }
		}

		public virtual string CreateAction
		{
			get
			{
				return createAction;
			}
		}
		
		public virtual void CommitEntityRemoval()
		{
			RemoveEntityCommand command = RemoveEntityCommand();
			command.Execute();
		}
		public virtual RemoveEntityCommand RemoveEntityCommand()
		{
			return new RemoveEntityCommand(removalAction, this);
		}

		public void CommitUpdate()
		{
			// Position is synced before the command is built, so the update sends the entity's
			// current cell and rotation.
			UpdatePosition();

			UpdateEntityCommand updateCommand = new UpdateEntityCommand(updateAction, this);
			updateCommand.Execute();
		}

		protected virtual void AddUpdateData(Dictionary<string, object> list)
		{
		}
		
		public virtual void CommitEntityCreation()
		{
			UpdatePosition();
			CreateEntityCommand command = CreateEntityCommand();
			command.Execute();
		}
		public virtual CreateEntityCommand CreateEntityCommand()
		{
			return new CreateEntityCommand(this, _defaultSound);
		}

		public virtual void CreateFromInventory(IInventorySlot inventorySlot)
		{
			CreateEntityFromInventoryCommand command = new CreateEntityFromInventoryCommand(inventorySlot, this, null);
			command.Execute();
		}		

		public virtual void UpdateData(JToken jToken)
		{
			// A null token leaves the current data unchanged.
			if (jToken == null)
			{
				return;
			}
			// The token is re-serialized as compact JSON text and applied to the existing _data
			// instance rather than replacing it, so holders of Data keep the same object.
			Converter.PopulateObject(_data, jToken.ToString(Formatting.None), false);
		}

		protected void PlaySound(string soundName)
		{
			// If the owner has no SoundModule, the call is silently skipped.
			SoundModule fx = Owner.GetModule<SoundModule>();
			if (fx != null)
			{
				fx.PlaySound(soundName);
			}
		}

		public void PlaySound()
		{
			PlaySound(_defaultSound);
		}

		private void UpdatePosition()
		{
			if (Owner == null)
			{
				return;
			}
			_data.cell_x = Owner.Spatial.Cell.X;
			_data.cell_y = Owner.Spatial.Cell.Y;
			_data.cell_z = Owner.Spatial.Cell.Z;
			// Any positive rotation counts as flipped. For example, rotation 0 gives flipped false
			// and rotation 90 gives flipped true, while the raw rotation is stored as well.
			_data.flipped = Owner.Spatial.Rotation > 0;
			_data.Rotation = Owner.Spatial.Rotation;
		}

		public GameEntity GetEntity()
		{
			return Owner;
		}

		public virtual void ActionDone(ExecutionBatchResult result) 
		{
			UpdateData(result.data);
		}

		public virtual void ActionFailed(ExecutionBatchResult result) 
		{
			// A failed action also merges the returned data, so the server's values overwrite
			// local state after a failure too.
			UpdateData(result.data);
		}

		public string Id
		{
			get { return _data.Id; }
		}

		public GameEntityType GameEntityType
		{
			get { return _gameEntityType; }
		}

		public string GameObjectType
		{
			get { return _template.Id; }
		}
	}
}
