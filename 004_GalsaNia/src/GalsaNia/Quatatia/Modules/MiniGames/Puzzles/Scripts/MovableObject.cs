/*
 * Drives a pushable puzzle block in the scene: it marks the navigation nodes under its Width by
 * Height footprint as inaccessible, decides whether a push in a given direction is allowed,
 * animates the push and reports the result. RegisterDataProvider must run before any push, because
 * MayPush and Reset read the provider's data, and it also blocks the initial footprint. Push
 * reserves the destination footprint and tweens the object, then PushComplete stores the new cell
 * in the provider and publishes whether the next push is possible. Solve frees the footprint and
 * stops further pushes and trigger messages.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Code.Scripts.DebugOnScreen;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Messages;
using System;
using GalsaNia.Quatatia.Modules.Collision;
using UnityEngine;

using System.Collections.Generic;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules;
using UnityEngine.SceneManagement;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Scripts
{
    public class MovableObject : MonoBehaviour, IDebugOnScreenProvider, IPlayerTriggerHandler
    {
        /// <summary>
        /// Footprint size in cells: Width runs along X and Height along Z.
        /// </summary>
        public int Width;
        public int Height;

        /// <summary>
        /// Published on the message bus when the player enters this block's trigger (Entered true)
        /// or leaves it (false).
        /// </summary>
        public class TriggeredMovableObject : MessageBase {
            public TriggeredMovableObject(MovableObject sender, bool entered) : base(sender)
            {
              Entered = entered;
            }

            public MovableObject MovableObject { get { return Sender as MovableObject; } }
            public bool Entered{ get; private set;}
        }

        /// <summary>
        /// Terrain and the sound manager are static, so the first lookup is cached for every
        /// MovableObject.
        /// </summary>
        private static ITerrain _terrain = null;
        private static ITerrain Terrain
        {
            get
            {
                if (_terrain == null)
                {
                    _terrain = ServiceLocator.Instance.GetService<ITerrain>();
                }
                return _terrain;
            }
        }

        private static ISoundManager _soundManager = null;
        private static ISoundManager SoundManager
        {
            get
            {
                if (_soundManager == null)
                {
                    _soundManager = ServiceLocator.Instance.GetService<ISoundManager>();
                }
                return _soundManager;
            }
        }

        private IMessageBus _messageBus = null;
        private IMessageBus MessageBus
        {
            get
            {
                if (_messageBus == null)
                {
                    _messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
                }
                return _messageBus;
            }
        }

        /// <summary>
        /// Static, so the count is shared by all movable objects and is reset to zero whenever any
        /// of them is enabled.
        /// </summary>
        private static int _playerCollisions = 0;
        protected MovableDataProvider _dataProvider = null;
        private bool _solved = false;

        // Although terrain cache could be used to access nodes
        // directly by storing just a couple of values containing the dimensions.
        // This would slow down the push checks quite a lot.
        private List<NavigationNode> _blockedNodes = new List<NavigationNode>();

        // For debug info to be shown
        private Vector3 _lastCollisiondirection = Vector3.zero;

        /// <summary>
        /// Enabling clears the solved flag, so a re-enabled block can be pushed again.
        /// </summary>
        public void OnEnable()
        {
            _playerCollisions = 0;
            _solved = false;
        }

        public void RegisterDataProvider(MovableDataProvider provider)
        {
            _dataProvider = provider;
            BlockPath(transform.position);
        }

        /// <summary>
        /// Once the block is solved, entering is neither counted nor published.
        /// </summary>
        public void OnPlayerEnterTrigger()
        {
            if (_solved)
                return;


            _playerCollisions++;
            MessageBus.Publish(new TriggeredMovableObject(this, true));
        }

        public void OnPlayerExitTrigger()
        {
            _playerCollisions--;

            if (_solved)
                return;
            
            MessageBus.Publish(new TriggeredMovableObject(this, false));            
        }

        /// <summary>
        /// Returns whether the block may move one step in the given direction. With test set to
        /// true, it neither records the direction nor shows the blocked-push visual; GetInfo uses
        /// this to probe all four sides. A solved block always returns false.
        /// </summary>
        public bool MayPush(Vector3 direction, bool test = false)
        {
            if (!test)
                _lastCollisiondirection = direction;

            bool result = false;

            if (!_solved)
            {
                // The target cell floors X and Z and doubles and truncates Y, the same as
                // BlockPath. For example, position (3,0.5,7) pushed by (1,0,0) gives offsets
                // (4,1,7), and a 2 by 1 block then checks nodes (4,1,6) and (5,1,6), with Z
                // shifted down by one as in BlockPath.
                Vector3 worldCell = transform.position + direction;
                short offsetX = (short)Math.Floor(worldCell.x);
                short offsetY = (short)(worldCell.y * 2);
                short offsetZ = (short)Math.Floor(worldCell.z);

                bool mayPush = true;
                for (int x = 0; x < Width; x++)
                {
                    for (int z = 0; z < Height; z++)
                    {
                        NavigationNode node = Terrain.GetNavigationNode((short)(offsetX + x), offsetY, (short)(offsetZ + z - 1));

                        // The block's own nodes count as Blocked, so nodes of its current
                        // footprint are not treated as obstacles.
                        if ( node == null ||
                        (node.Blocked && !_blockedNodes.Contains(node)) ||
                        node.Type != _dataProvider.Data.AllowedGroundType)
                        {
                            mayPush = false;
                            break;
                        }
                    }
                    if (!mayPush)
                        break;
                }

                result = mayPush;
            }


            // The blocked-push feedback is shown only for a real, non-zero push attempt on an
            // unsolved block.
            if (!_solved && !result)
            {
                if (direction != Vector3.zero && !test)
                {
                    _dataProvider.VisualizeBlockedPush();
                }
            }

            return result;
        }

        /// <summary>
        /// The destination is blocked before the tween starts, which also frees the old footprint,
        /// so the path stays reserved for the whole move.
        /// </summary>
        public void Push(Vector3 direction, float duration)
        {
            BlockPath(transform.position + direction);
            SoundManager.PlaySound("push_block");
            ParticleVisualEffect effect = new ParticleVisualEffect(new Vector3(.5f, 0, -.5f), direction, "BlockDust", transform);
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new EffectMessage(this, effect));

            // LeanTween moves the object over the given duration, and PushComplete runs only when
            // the move finishes.
            LeanTween.move(gameObject, transform.position + direction, duration).onComplete =
                () =>
                {
                    PushComplete(direction);
                };
        }

        /// <summary>
        /// Writes the final cell back to the data provider and publishes PushFinishedMessage with
        /// whether another push in the same direction is possible. This MayPush call uses test
        /// false, so it records the direction and may show the blocked visual.
        /// </summary>
        void PushComplete(Vector3 lastDirection)
        {
            _dataProvider.UpdatePosition(transform.position.FromWorldCell());
            _messageBus.Publish(new PushFinishedMessage(this, MayPush(lastDirection)));
        }

        /// <summary>
        /// Replaces the reserved footprint: the previously blocked nodes are released first, then
        /// each existing node under the footprint at the given position is made inaccessible and
        /// remembered. Missing nodes are skipped and not recorded.
        /// </summary>
        private void BlockPath(Vector3 position)
        {
            short startX = (short)Math.Floor(position.x);
            short startY = (short)(position.y * 2);
            short startZ = (short)Math.Floor(position.z);

            UnblockPath();

            for (int x = 0; x < Width; x++)
            {
                for (int z = 0; z < Height; z++)
                {
                    NavigationNode node = Terrain.GetNavigationNode((short)(startX + x), startY, (short)(startZ + z - 1));
                    if (node != null)
                    {
                        node.SetAccessible(false);
                        _blockedNodes.Add(node);
                    }
                }
            }
        }

        public void Solve()
        {
            // The exit call runs before _solved is set, so its trigger message is still published.
            OnPlayerExitTrigger();
            UnblockPath();
            _solved = true;
        }

        /// <summary>
        /// Makes every remembered node accessible again and then forgets them.
        /// </summary>
        public void UnblockPath()
        {
            foreach (NavigationNode node in _blockedNodes)
            {
                node.SetAccessible(true);
            }

            _blockedNodes.Clear();
        }

        public void Reset()
        {
            // Moves the block to its start cell, reserves the footprint there and records the
            // start cell in the provider.
            transform.position = _dataProvider.Data.StartCell.ToWorldPos();
            BlockPath(_dataProvider.Data.StartCell.ToWorldPos());
            _dataProvider.UpdatePosition(_dataProvider.Data.StartCell);
        }



        /// <summary>
        /// Debug text: Up and Down probe +Z and -Z, Left and Right probe -X and +X, all with test
        /// true so nothing is recorded or shown.
        /// </summary>
        public string GetInfo()
        {
            string result = string.Format(
                "Solved:{0}\n" +
                "PlayerCollisions:{1}\n" +
                "Push:\n" +
                "Up:{2}\n" +
                "Down:{3}\n" +
                "Left:{4}\n" +
                "Right:{5}\n" +
                "LastCollision:{6}",
                _solved, _playerCollisions, MayPush(new Vector3(0, 0, 1), true), MayPush(new Vector3(0, 0, -1), true), MayPush(new Vector3(-1, 0, 0), true), MayPush(new Vector3(1, 0, 0), true), _lastCollisiondirection
            );

            return result;
        }
    }
}
