/*
 * Unity component that sets repellent flags on a Width by Height patch of navigation nodes under
 * its position and removes exactly the flags it set. A move message, or per-frame polling of the
 * transform when no entity is used, marks the position dirty, and Update re-applies blocking until
 * it succeeds. Each node's snapshot records which flags this component turned on, so flags already
 * present stay untouched. Blocking is allowed only while the owning entity is Active, or, without
 * an entity, when EnableUseWithoutEntity is set.
 */
namespace GalsaNia.Quatatia.Terrain
{
    using GalsaNia.Core.Game.Entities;
    using GalsaNia.Core.Messages;
    using GalsaNia.Core.Service;
    using GalsaNia.Quatatia.Helper;
    using GalsaNia.Quatatia.Park.Messages;
    using GalsaNia.Quatatia.Terrain.Navigation;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class EntityRepellComponent : MonoBehaviour
    {
        /// <summary>
        /// Footprint in nodes along x; Height runs along z, not y.
        /// </summary>
        public int Width = 0;

        public int Height = 0;

        /// <summary>
        /// Flags set on each covered node; when null, none are set, but nodes are still recorded.
        /// </summary>
        public RepellentFlag[] FlagsToRepell;

        protected Vector3 _lastPosition;

        private GameEntity _owner;

        private Coroutine _positionUpdateRoutine;

        private bool _positionDirty;

        private MessageSubscriptionToken _positionUpdateToken;

        private EnsuredService<ITerrain> _myTerrain = new EnsuredService<ITerrain>();

        private Coroutine _initRoutine;

        public bool EnableUseWithoutEntity = false;

        /// <summary>
        /// For each covered node, the flags this component itself turned on, so that removal clears
        /// only those.
        /// </summary>
        private Dictionary<NavigationNode, List<RepellentFlag>> _repellSnapshot = new Dictionary<NavigationNode, List<RepellentFlag>>();

        public IEnumerable<NavigationNode> Nodes
        {
            get
            {
                return _repellSnapshot.Keys;
            }
        }

        private void Init()
        {
            // Without an entity the transform is polled; otherwise the owner is looked up first,
            // and the null check keeps repeated enables from starting a second lookup.
            if(EnableUseWithoutEntity)
            {
                _positionUpdateRoutine = StartCoroutine(CheckForPositionUpdate());
            }
            else
            {
                if(_initRoutine == null)
                {
                    _initRoutine = StartCoroutine(InitRoutine());
                }
            }
        }

        private IEnumerator InitRoutine()
        {
            // Waits frame by frame for a GameEntityComponent in a parent; only then is the move
            // subscription made and a block requested.
            while(_owner == null)
            {
                GameEntityComponent parentComponent = GetComponentInParent<GameEntityComponent>();
                if(parentComponent != null)
                {
                    _owner = parentComponent.GameEntity;
                }
                yield return null;
            }
            // Every GameEntityMovedMessage marks this component dirty, whichever entity moved.
            _positionUpdateToken = ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<GameEntityMovedMessage>(OnGameEntityMoved);
            _initRoutine = null;
            _positionDirty = true;
        }

        private void DeInit()
        {
            if(_positionUpdateRoutine != null)
            {
                StopCoroutine(_positionUpdateRoutine);
            }
            if(_initRoutine != null)
            {
                StopCoroutine(_initRoutine);
                _initRoutine = null;
            }

            _owner = null;

            if(_positionUpdateToken != null)
            {
                _positionUpdateToken.Dispose();
                _positionUpdateToken = null;
            }
        }

        public void OnDestroy()
        {
            DeInit();
        }

        private void OnGameEntityMoved(GameEntityMovedMessage obj)
        {
            _positionDirty = true;
        }

        private IEnumerator CheckForPositionUpdate()
        {
            Vector3 _lastPosition = transform.position;

            while(true)
            {
                if(transform.position != _lastPosition)
                {
                    _positionDirty = true;
                    _lastPosition = transform.position;
                }
                yield return null;
            }
        }

        public void Update()
        {
            if(_positionDirty)
            {
                // Retried every frame until blocking is permitted and the terrain is available.
                _positionDirty = !BlockPath();
            }
        }

        public void OnEnable()
        {
            Init();
            // On the first enable with an entity the owner is still unknown, so this returns false
            // and Update takes over the retry.
            _positionDirty = !BlockPath();
        }

        public void OnDisable()
        {
            UnblockPath();
            DeInit();
        }

        private bool BlockingPermitted()
        {
            if(_owner != null)
            {
                // With an owner only the Active state allows blocking; without one only
                // EnableUseWithoutEntity does.
                return _owner.CurrentState == GameEntityState.Active;
            }
            return EnableUseWithoutEntity;
        }

        public bool BlockPath()
        {
            // When blocking is not permitted, nodes flagged earlier stay flagged until a later
            // successful block or OnDisable.
            if(!BlockingPermitted())
                return false;

            // Old nodes are released first, so a moved footprint leaves nothing behind.
            UnblockPath();

            if(_myTerrain.Ensured)
            {
                // Width / 2 is integer division: Width 3 at x 10.4 gives floor(9.4) = 9, covering
                // x 9, 10 and 11. Y is doubled and truncated, so y 1.5 selects layer 3.
                short nodeX = (short)System.Math.Floor((double)(transform.position.x - Width / 2));
                short nodeY = (short)(transform.position.y * 2);
                short nodeZ = (short)System.Math.Floor((double)(transform.position.z - Height / 2));

                for(int x = 0; x < Width; x++)
                {
                    for(int z = 0; z < Height; z++)
                    {
                        NavigationNode node = ((Terrain)_myTerrain.Service).GetNavigationNode((short)(nodeX + x), nodeY, (short)(nodeZ + z));
                        // Positions without a node are skipped.
                        if(node != null)
                        {
                            ApplyNode(node);
                        }
                    }
                }
            }
            // Returns false while the terrain is not ready yet, so the dirty flag stays set and
            // blocking is retried.
            return _myTerrain.Ensured;
        }

        public void UnblockPath()
        {
            // Always takes the first key because DeApplyNode deletes it from the dictionary, a
            // change that a foreach over the keys would not allow.
            while(_repellSnapshot.Keys.Count > 0)
            {
                DeApplyNode(_repellSnapshot.Keys.ElementAt(0));
            }
        }

        private void ApplyNode(NavigationNode node)
        {
            // A node already recorded keeps its first snapshot, so overlapping cells are not
            // recorded twice.
            if(!_repellSnapshot.ContainsKey(node))
            {
                List<RepellentFlag> appliedFlags = new List<RepellentFlag>();

                _repellSnapshot.Add(node, appliedFlags);

                if(FlagsToRepell != null)
                {
                    foreach(RepellentFlag flag in FlagsToRepell)
                    {
                        if(ApplyRepell(node, flag))
                        {
                            appliedFlags.Add(flag);
                        }
                    }
                }
            }
        }

        private bool ApplyRepell(NavigationNode node, RepellentFlag flag)
        {
            // A flag that is already set is neither set again nor reported, so this component
            // never clears it later.
            if(!node.IsRepelling((short)flag))
            {
                node.RepellFlags |= (short)flag;
                return true;
            }
            return false;
        }

        private void DeApplyRepell(NavigationNode node, RepellentFlag flag)
        {
            if(node.IsRepelling((short)flag))
            {
                // Clears only this bit; for flag 4, the mask ~4 keeps every other bit.
                node.RepellFlags &= (short) ~((short)flag);
            }
        }

        private void DeApplyNode(NavigationNode node)
        {
            if(_repellSnapshot.ContainsKey(node))
            {
                List<RepellentFlag> flags = _repellSnapshot[node];

                _repellSnapshot.Remove(node);

                foreach(RepellentFlag flag in flags)
                {
                    DeApplyRepell(node, flag);
                }
            }
        }

        void OnDrawGizmosSelected()
        {
            // Draws a half-transparent box of Width by Height centred on the position while the
            // object is selected in the editor.
            Color color = Color.black;
            color.a = 0.5f;
            Gizmos.color = color;
            Gizmos.DrawCube(transform.position, new Vector3(Width, 0.2f, Height));
        }
    }
}
