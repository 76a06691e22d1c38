/*
 * Forwards trigger enter and exit events from a puzzle part collider to the
 * IPuzzleCollisionHandler module of the game entity found on a parent object. The handler is
 * looked up lazily and cached, and it is dropped on disable so it is looked up again after the
 * object is re-enabled. Events are ignored when no handler exists.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Scripts
{
    public class PuzzleCollisionTrigger : MonoBehaviour
    {
        IPuzzleCollisionHandler _collisionHandler;

        IPuzzleCollisionHandler CollisionHandler
        {
            get
            {
                if (_collisionHandler == null)
                {
                    _collisionHandler = transform.GetComponentInParent<GameEntityComponent>().GameEntity.GetModule<IPuzzleCollisionHandler>();
                }
                return _collisionHandler;
            }
        }

        public void ClearEntity()
        {
            _collisionHandler = null;
        }

        void OnDisable()
        {
            ClearEntity();
        }

        void Awake()
        {
            // Puts the object on the PuzzlePart layer when it is created.
            gameObject.layer = LayerMask.NameToLayer("PuzzlePart");
        }

        public void OnTriggerExit(Collider other)
        {
            if (CollisionHandler == null)
                return;

            CollisionHandler.OnCollisionExit();
        }

        public void OnTriggerEnter(Collider other)
        {
            if (CollisionHandler == null)
                return;

            CollisionHandler.OnCollisionEnter();
        }
    }
}
