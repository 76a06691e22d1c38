/*
 * Walks the dude to a clicked, unblocked navigation node. Triggered stores that node as the target
 * only when the owner may move, and Execute then asks the owner's path finder for a route from its
 * current node and installs a new PointClickDudeMover on it. Triggered must run before Execute,
 * because Execute reads the stored target. ShowCause has the owner speak a message when the last
 * path found is empty.
 */
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;
using GalsaNia.Core.Utils;
using Logger = GalsaNia.Core.Utils.Logger;

namespace GalsaNia.Quatatia.Dude.Behaviours {
    public class BasicWalkingBehaviour : IDudeBehaviour {
        public Dude Owner { get; set; }
        public string Name { get; set; }
        public bool WarpingEnabled { get; set; }

        private NavigationNode _target = null;
        private NavigationNode _lastTarget;

        private float _lastExecutionTime;

        public BasicWalkingBehaviour( string name ) {
            Name = name;
        }

        
        public DudeBehaviourPriority Priority {
            get { return DudeBehaviourPriority.Base; }
        }

        public bool Execute() {
            Logger.ResetTime();
            if (Owner.MovementEnabled && Owner.PathFinder.Find(Owner.ActualNavigationNode, _target)) {
                Logger.TimeLog("found path");
                

                // closeWay is true only when this run comes within one second of the previous one
                // and the new target's center lies within 1 unit of the last target's. For
                // example, clicks at 10.0 s and 10.6 s on node centers 1 unit apart give true, so
                // the new mover is built with noBlend.
                bool closeWay = Time.realtimeSinceStartup - _lastExecutionTime < 1f && _lastTarget != null && Vector3.Distance(_lastTarget.Center, _target.Center) <= 1f;
                _lastExecutionTime = Time.realtimeSinceStartup;
                _lastTarget = _target;

                Owner.Mover = new PointClickDudeMover(Owner, Owner.PathFinder.GetPath(), onArrived: null, onArrivingAtNextNode: null, noBlend: closeWay);
                
                return true;
            }
            else {
                Logger.TimeLog("found no path");
                return false;
            }
        }

        /// <summary>
        /// The target is cleared first, so any trigger that is not a single NavigationNode, or a
        /// blocked node, or a time when movement is disabled, leaves no target and returns false.
        /// </summary>
        public bool Triggered( params object[] triggerParameters ) {
            _target = null;
            if( triggerParameters.Length == 1 && triggerParameters[0] is NavigationNode ) {
                NavigationNode enN = triggerParameters[0] as NavigationNode;
                if(Owner.MovementEnabled && !enN.Blocked) {
                    _target = enN;
                }
            }
            return (_target != null);
        }

        public void ShowCause() {
            if (Owner.PathFinder.GetPath().Count() == 0) Owner.Say( "message_cant_find_path" );
        }

    }
}
