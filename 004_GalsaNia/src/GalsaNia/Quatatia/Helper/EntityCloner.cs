/*
 * Makes copies of cameras and game objects at a given position and rotation, then repairs state
 * that a plain Instantiate leaves shared or unset. A cloned camera with a render target gets its
 * own render texture of the same size, depth and format. A cloned game object has its animation
 * controller re-initialised against its own animation player. The entity overload resolves a
 * mesh-rendered entity to its prefab instance and hands it to the game object overload.
 */
using System;
using UnityEngine;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Animations;

namespace GalsaNia.Quatatia.Helper {

    public static class EntityCloner {
        public static Camera Clone(string name, Camera org, Vector3 pos, Quaternion rot) {
            Camera clone = UnityEngine.Object.Instantiate(org, pos, rot) as Camera;

            if (org.targetTexture != null) {
                RenderTexture targetTexture = new RenderTexture(org.targetTexture.width, org.targetTexture.height, org.targetTexture.depth, org.targetTexture.format);

                // If Create fails, the clone keeps the original's texture reference, so both
                // cameras render into the same target.
                if (targetTexture.Create()) {
                    targetTexture.name = name;
                    clone.targetTexture = targetTexture;
                }
            }

            clone.name = name;
            return clone;
        }

        public static GameObject Clone(string name, GameObject org, Vector3 pos, Quaternion rot) {
            GameObject clone = UnityEngine.Object.Instantiate(org, pos, rot) as GameObject;

            AutoAnimationController animator = org.GetComponent<AutoAnimationController>();
            AutoAnimationController cloneAnimator = clone.GetComponent<AutoAnimationController>();

            if (animator != null && cloneAnimator != null) {
                // The clone reuses the original's resource provider but always gets a fresh
                // SimpleAutoAnimationFilter, whatever filter the original had.
                cloneAnimator.Initialize(cloneAnimator.GetComponent<IAnimationPlayer>(), animator.ResourceProvider, new SimpleAutoAnimationFilter());
            }

            return clone;
        }

        public static GameObject Clone(string name, GameEntity entity, Vector3 pos, Quaternion rot) {
            // Returns null for a null entity or any renderer other than MeshRenderModule, so
            // callers must check the result.
            if (entity != null && entity.Renderer is MeshRenderModule) {
                return Clone(name, (entity.Renderer as MeshRenderModule).PrefabInstance, pos, rot);
            }

            return null;
        }
    }
}
