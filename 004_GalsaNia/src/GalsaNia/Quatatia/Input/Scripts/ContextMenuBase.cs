/*
 * A context menu tied to one game entity. It is placed over the entity's occupied cells and builds
 * its button list by asking the entity's modules for button configs, then sorting them by
 * priority. ContextMenuManager sets Entity, Config and Manager before calling Init. It later calls
 * HideAndDestroy, which disposes the bus subscriptions registered through
 * AddSubscribtionForCleanup and then destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Park.EntityModules;
using UnityEngine;
using GalsaNia.Core.DataBinding;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Core.Game;

namespace GalsaNia.Quatatia.Input.Scripts
{
    public class ContextMenuBase : MoveToGameObject, IViewModel
    {
        protected GameEntity _entity;
        public GameEntity Entity { get { return _entity; } set { _entity = value; } }

        private List<MessageSubscriptionToken> _tokens;

		public ContextMenuManager Manager { get; set; }

        public IContextMenuConfig Config { get; set; }

        protected void Close()
        {
            Manager.Hide();
        }

        /// <summary>
        /// Averages the centres of the occupied cells, with grid Y mapped to negative world Z. For
        /// example, cells (0,0,0) and (1,0,0) give (0.5,0,-0.5) and (1.5,0,-0.5), which average to
        /// (1,0,-0.5). Without an entity the menu sits at the origin.
        /// </summary>
        protected override Vector3 GetWorldPosition()
        {
            if(_entity != null)
            {
                var worldPos = new Vector3();
                foreach (var cell in _entity.Spatial.OccupiedCells)
                {
                    worldPos += new Vector3(cell.X + 0.5f, cell.Z / 2, -cell.Y - 0.5f);
                }
                worldPos /= _entity.Spatial.OccupiedCells.Count();
                return worldPos;
            }
            
            return Vector3.zero;
        }

        public ListConfig ListConfig;
        private ListProvider<ContextMenuButtonConfig, ContextMenuButton> _listContentProvider;

        /// <summary>
        /// May run again, as the manager does on a refresh message. The list provider is created
        /// once and reused, and each call rebuilds the button list from scratch.
        /// </summary>
        public virtual void Init()
        {
            if (_listContentProvider == null)
            {
                _listContentProvider = new ListProvider<ContextMenuButtonConfig, ContextMenuButton>(ListConfig);
                _listContentProvider.UpdateDelegate = UpdateButton;
            }

            // Handlers get their prepare call before any provider is asked for configs, so
            // whatever they change shows up in the buttons.
            foreach (var handler in Entity.GetModules<IContextMenuButtonHandler>())
            {
                handler.OnContextMenuButtonsPrepare();
            }

            var contextButtonProvider = Entity.GetModules<IContextMenuButtonProvider>();
            var buttons = new List<ContextMenuButtonConfig>();
            foreach (var provider in contextButtonProvider)
            {
                buttons.AddRange(provider.GetButtonConfig());
            }
			buttons.Sort(CompareButtons);
            _listContentProvider.UpdateData(buttons);
        }

        private void UpdateButton(ContextMenuButton vm, ContextMenuButtonConfig data)
        {
            vm.Config = data;
        }

        protected virtual void DeInit()
        {
        }

        /// <summary>
        /// Tokens collected here are disposed in HideAndDestroy, so these subscriptions end with
        /// the menu.
        /// </summary>
        protected void AddSubscribtionForCleanup(MessageSubscriptionToken token)
        {
            if (_tokens == null)
            {
                _tokens = new List<MessageSubscriptionToken>();
            }
            _tokens.Add(token);
        }

        public virtual void SetContextMenuVisibility(bool visible)
        {
            this.gameObject.SetActive(visible);
        }

        public virtual void HideAndDestroy()
        {
            if (_tokens != null)
            {
                foreach (var token in _tokens)
                {
                    token.Dispose();
                }
                _tokens.Clear();
            }

            DeInit();
            this.gameObject.SetActive(false);
            Destroy(this.gameObject);
        }

		/// <summary>
		/// Puts null configs first, then sorts by ascending Priority. Using the sign of the float
		/// difference keeps small gaps apart: priorities 0.5 and 1 give -0.5, so -1.
		/// </summary>
		private int CompareButtons(ContextMenuButtonConfig a, ContextMenuButtonConfig b)
		{
			if (a == null)
			{
				if (b == null) return 0;
				return -1;
			}
			if (b == null)
			{
				return 1;
			}

			float comp = a.Priority - b.Priority;
			if (comp != 0) {
				if (comp < 0)
				{
					return -1;
				}
				
				return 1;
			}

			return 0;
		}
	}
}
