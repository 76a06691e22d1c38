/*
 * Puzzle module for a pushable object that links its data record to the MovableObject script on
 * the rendered prefab. It shows pins telling the player whether a push is possible. It listens on
 * the message bus for PreparePushMessage to show or hide the push pin, and publishes
 * ConfirmPushMessage when that pin is clicked. Position changes go through
 * UpdateMovablePositionCommand. OnRendererInit must run before reset or solve, since both use the
 * visualization it fetches.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Commands;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Messages;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Scripts;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Triggers.Messages;
using GalsaNia.Quatatia.Park.EntityModules;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules
{
	public class MovableDataProvider : PuzzlePartDataProvider<VOMovable>, IDisposable, IRenderListenerModule, IPinActionHandler
	{
		private MovableObject _visualization;
		private IMessageBus _messageBus;
		/// <summary>
		/// Bus subscription tokens, all disposed together in Dispose.
		/// </summary>
		private List<MessageSubscriptionToken> _tokens;

		private readonly PinConfig PUSH_PIN = new PinConfig("push_object", PinBaseType.Info, float.PositiveInfinity){RemoveOnClick = false, IconName = "click_here_pfeil"};
		private readonly PinConfig CANNOT_PUSH_PIN = new PinConfig("push_object_fail", PinBaseType.Info, float.PositiveInfinity){LifeTime = 1, RemoveOnClick = false, IconName = "click_not_here_pfeil"};

		public MovableDataProvider(VOMovable data, IMessageBus bus) : base(data)
		{
		    _tokens = new List<MessageSubscriptionToken>();
			_messageBus = bus;
		    _tokens.Add(_messageBus.Subscribe<PreparePushMessage>(OnPushPrepare));
		}
		
		/// <summary>
		/// Shows or hides a visualization on the move data provider that it can be pushed.
		/// </summary>
		void OnPushPrepare(PreparePushMessage obj)
		{
			if (obj.Prepare && obj.Target == _visualization)
			{
				// Hiding the fail pin first leaves only one of the two arrow pins visible on this
				// entity.
				Owner.GetModule<PinModule>().HidePin(CANNOT_PUSH_PIN);
				Owner.GetModule<PinModule>().ShowPin(PUSH_PIN);
			}
			else
			{
				// Any other message, including a prepare aimed at a different movable, hides this
				// entity's push pin, so only the targeted object keeps one.
				Owner.GetModule<PinModule>().HidePin(PUSH_PIN);
			}
		}

		public void VisualizeBlockedPush()
		{
			Owner.GetModule<PinModule>().ShowPin(CANNOT_PUSH_PIN);
		}

		public void UpdatePosition(Cell cell)
		{
			UpdateMovablePositionCommand command = new UpdateMovablePositionCommand(this, cell);
			command.Execute();
		}

		public void OnRendererInit()
		{
			// Requires the renderer to be a MeshRenderModule whose prefab carries a MovableObject;
			// otherwise the as cast yields null and this line throws.
			_visualization = (Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponent<MovableObject>();
			_visualization.RegisterDataProvider(this);
		}

		protected override void InternalReset()
		{
			_visualization.Reset();
		}

		protected override void InternalSolved()
		{
			// The dust effect is placed at the object's position with an offset of 0.25 upward and
			// goes out on the bus from the service locator, not the bus given to the constructor.
			ParticleVisualEffect pve = new ParticleVisualEffect(_visualization.gameObject.transform.position, new Vector3(0f, 0.25f, 0f), "DustEffect_small");
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new EffectMessage(this, pve));

			// The object is deactivated before its script is told it is solved.
			_visualization.gameObject.SetActive(false);
			_visualization.Solve();
		}

		public override bool IsActivated()
		{
			return true;
		}

		public void Dispose()
		{
		    foreach (var token in _tokens)
		    {
                token.Dispose();
		    }
		    // Clearing the list makes a second Dispose call do nothing.
		    _tokens.Clear();
		}

	    public void CommitPinAction(PinConfig pinConfig)
	    {
            // The pin passed in is ignored, so every pin action confirms the push.
            _messageBus.Publish(new ConfirmPushMessage(this));
	    }
	}
}
