/*
 * Marks a Width × Height patch of navigation nodes under a scene object as inaccessible and keeps
 * that patch in step with the object. OnEnable and any change of position call BlockPath, which
 * frees the nodes held so far and then blocks the ones now covered. OnDisable and setting Bypass
 * to true free them. Update also blocks again when the first held node has been made accessible
 * elsewhere, for example by an overlapping blocker freeing shared nodes. The terrain is looked up
 * once and cached in a static field that all blockers share.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Terrain
{
    public class PathBlockerComponent : MonoBehaviour
    {
        public int Width;
        public int Height;

        protected Vector3 _lastPosition;
        private bool _blocked;
        protected bool _bypassed;

        private static ITerrain _terrain;

        private List<NavigationNode> _nodes = new List<NavigationNode>();

        public bool Bypass
        {
            set
            {
                _bypassed = value;

                // Turning bypass off blocks again only while the component is enabled, so a
                // disabled blocker stays inactive.
                if (_bypassed == true)
                {
                    UnblockPath();
                }
                else if (enabled == true)
                {
                    BlockPath();
                }
            }
        }

        public bool IsBypassed
        {
            get { return _bypassed; }
        }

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

        public void Update()
        {
            // Only the first held node is checked, as a cheap sign that something else unblocked
            // the patch.
            if (_blocked && _nodes.Count > 0 && _nodes[0].Blocked == false)
            {
                BlockPath();
            }
            else
            {
                CheckPositionChange();
            }
        }

        protected void CheckPositionChange()
        {
            if (transform.position != _lastPosition)
            {
                _lastPosition = transform.position;

                BlockPath();
            }
        }

        public void OnEnable()
        {
            _lastPosition = transform.position;

            BlockPath();
        }

        public void OnDisable()
        {
            _blocked = false;
            UnblockPath();
        }

        public virtual void BlockPath()
        {
            if (_bypassed == true)
                return;

            // Frees the old patch first, so a moved blocker leaves no nodes blocked at its
            // previous spot.
            UnblockPath();

            // Width / 2 is integer division: Width 3 at x 10.4 gives floor(9.4) = 9 and covers x
            // 9, 10 and 11. Y is in half units truncated toward zero, so y 1.75 gives 3, and only
            // that one level is blocked.
            short startX = (short)Math.Floor(transform.position.x - Width / 2);
            short middleY = (short)(transform.position.y * 2.0f);
            short startZ = (short)Math.Floor(transform.position.z - Height / 2);

            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    NavigationNode node = Terrain.GetNavigationNode((short)(startX + i), middleY, (short)(startZ + j));
                    if (node != null)
                    {
                        node.SetAccessible(false);
                        _nodes.Add(node);
                    }
                }
            }

            _blocked = true;
        }

        public virtual void UnblockPath()
        {
            if (_nodes != null)
            {
                foreach (NavigationNode node in _nodes)
                {
                    node.SetAccessible(true);
                }
                _nodes.Clear();
            }
            _blocked = false;
        }

        void OnDrawGizmosSelected()
        {
            Color color = Color.red;
            color.a = 0.5f;
            Gizmos.color = color;
            // Draws the footprint as a translucent red box centred on the object.
            Gizmos.DrawCube(transform.position, new Vector3(Width, 0.2f, Height));
        }
    }
}
