/*
 * Defines path nodes of three kinds behind IPathNode: walk nodes at one point, teleport nodes with
 * an entry and an exit, and animation nodes whose positions are fixed at the origin. Path keeps an
 * ordered list of nodes. It appends walk nodes only when they lie more than 0.05 units from the
 * current end, and it measures horizontal length between consecutive target positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Scripts.Actors
{
    public class WalkNode : IPathNode
    {
        public Vector3 Position;

        public WalkNode(Vector3 pos)
        {
            Position = pos;
        }

        public float Distance(Vector3 pos)
        {
            return Vector3.Distance(pos, Position);
        }

        public Vector3 TargetPosition { get { return Position; } set { Position = value;} }
    }

    public class TeleportNode : IPathNode
    {
        public Vector3 FromPosition;
        public Vector3 ToPosition;

        public TeleportNode(Vector3 from, Vector3 to)
        {
            FromPosition = from;
            ToPosition = to;
        }

        /// <summary>
        /// Returns the distance to the nearer of its two endpoints, so a position at either end
        /// counts as being at the node.
        /// </summary>
        public float Distance(Vector3 pos)
        {
            var distanceFromThis = Vector3.Distance(pos, FromPosition);
            var distanceFromOther = Vector3.Distance(pos, ToPosition);

            return Mathf.Min(distanceFromThis, distanceFromOther);
        }

        /// <summary>
        /// The target is the exit point, so Length measures from where the teleport lands.
        /// </summary>
        public Vector3 TargetPosition { get { return ToPosition; } set { ToPosition = value;} }
    }

    public class AnimationNode : IPathNode
    {
        public AnimationClip Clip;

        public Vector3 AnimoPosition
        {
            get { return Vector3.zero; }
        }

		public Quaternion AnimoRotation
		{
            get { return Quaternion.identity; }
        }

        /// <summary>
        /// The setter ignores assignments, and the target stays at the origin.
        /// </summary>
        public Vector3 TargetPosition { get { return Vector3.zero; } set { } }

        public float Distance(Vector3 pos)
        {
            var distanceFromAnimo = Vector3.Distance(pos, AnimoPosition);
            var distanceFromTarget = Vector3.Distance(pos, TargetPosition);

            return Mathf.Min(distanceFromAnimo, distanceFromTarget);
        }
    }

    public class Path
    {
        public List<IPathNode> Nodes =  new List<IPathNode>();

        public void JoinFront(Vector3 start)
        {
            // Skips a start point within 0.05 units of the current first node. An empty path
            // always receives the node.
            if (Nodes.Count == 0 || Nodes.First().Distance(start) > 0.05f)
            {
                Nodes.Insert(0, new WalkNode(start));
            }
        }

        public void JoinBack(Vector3 target)
        {
            if (Nodes.Count == 0 || Nodes.Last().Distance(target) > 0.05f)
            {
                Nodes.Add(new WalkNode(target));
            }
        }

        /// <summary>
        /// Input points within 0.05 units of the last kept node are dropped. For example, (0,0,0),
        /// (0,0,0.03) and (0,0,1) give two nodes.
        /// </summary>
        public static Path Create(Vector3[] nodes) {
            Path path = new Path();

            foreach(var node in nodes) {
                path.JoinBack(node);
            }

            return path;
        }

        public float Length 
        {
            get
            {
                float result = 0f;

                for (int i = 1; i < Nodes.Count; ++i)
                {
                    // Y is zeroed so height changes add nothing. For example, going from (0,0,0)
                    // to (3,5,4) adds 5.
                    var delta = Nodes[i].TargetPosition - Nodes[i-1].TargetPosition;
                    delta.y = 0f;
                    result += delta.magnitude;
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the node after the given teleport node, or null when that node is absent or
        /// last.
        /// </summary>
        public IPathNode GetNext(TeleportNode tpNode) {
            var index = Nodes.IndexOf(tpNode);
            if (index >= 0 && index + 1 < Nodes.Count) {
                return Nodes[index+1];
            }

            return null;
        }
    }
}
