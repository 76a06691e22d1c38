/*
 * Friend-visit task completed by clicking its entity while in someone else's park. A click there
 * sets Done, whose setter raises DoneChanged only on an actual change, and then runs the optional
 * callback. Focus publishes a tweened FocusMessage at the entity's cell.
 */
using System;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park.EntityModules;
using UnityEngine;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Windows.Scripts;

namespace GalsaNia.Quatatia.Modules.Friends.Visit
{
	public class ClickFriendTask : IFriendTask, IEntityClickedModule
	{
		public delegate void OnClickDelegate ();


		private GameEntity _entity;
		
		private OnClickDelegate _onClick;

		private bool _done;

		private IMessageBus _messageBus;

		public event EventHandler DoneChanged;

		public ClickFriendTask (IMessageBus bus, GameEntity entity, OnClickDelegate onClick = null)
		{
			_messageBus = bus;
			_entity = entity;
			_onClick = onClick;
		}

		private ClickFriendTask ()
		{
		}


		#region IFriendTask implementation

		public GameEntity Entity {
			get { return _entity; }
		}

		public bool Done {
			get { return _done; }

			set {
				if (_done != value) {
					_done = value;
					OnDoneChanged ();
				}
			}
		}

		private void OnDoneChanged ()
		{
			EventHandler handler = DoneChanged;
			if (handler != null) {
				handler (this, EventArgs.Empty);
			}
		}

		public void Activate()
		{


		}

		public void Focus ()
		{
			_messageBus.Publish(new FocusMessage(Entity.Spatial.Cell, this, true));

		}

		public IFriendTask Clone ()
		{
			// The copy shares the entity, callback and bus and starts with the same Done value,
			// but DoneChanged handlers stay with the original.
			return new ClickFriendTask () {
				_done = _done,
				_entity = _entity,
				_onClick = _onClick,
				_messageBus = _messageBus,
			};
		}

		#endregion

		#region IEntityClickedModule implementation

		/// <summary>
		/// Returns true only when a click in a foreign park ran a callback; in the own park nothing
		/// changes and false is returned.
		/// </summary>
		public bool EntityClicked (bool ownPark)
		{
			if (!ownPark) {
				Done = true;

				if (_onClick != null) {
					_onClick ();
					return true;
				}
			
				return false;
			}
			return false;
		}

		#endregion



	}
}
