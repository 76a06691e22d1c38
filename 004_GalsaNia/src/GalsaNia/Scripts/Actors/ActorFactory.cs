/*
 * Builds a character's look on a Unity instance in three ways. It fills a shader's four color
 * slots from a static config, merges every skinned mesh under the instance into one skinned mesh
 * with a deduplicated bone list, and switches which variant children under "_geometry" objects are
 * active. SetFactoryConfig must run before any color property or method, since they all read the
 * static _config. MeshBake creates a "baked_geometry" child from the source renderers, then
 * destroys the source parts and rebinds the Animator. RandomizeVariants returns the chosen variant
 * names, and CustomizeVariantWithPartNames can take them to restore the same choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Scripts.Actors {
	public class ActorFactory {

		/// <summary>
		/// Shared by all callers. It is null until SetFactoryConfig runs, and every color member
		/// dereferences it.
		/// </summary>
		private static IActorFactoryConfig _config;

		public ActorFactory() {
		}

		public static void SetFactoryConfig(IActorFactoryConfig config) {
			_config = config;
			Debug.Log("ActorFactory config set!");
		}

		/// <summary>
		/// Slots A to C get random hair, skin and cloth colors, and slot D is always white.
		/// </summary>
		public static void RandomizeColors(Material material) {
			material.SetColor("_ColorA", PickRandom(_config.HairColors));
			material.SetColor("_ColorB", PickRandom(_config.SkinColors));
			material.SetColor("_ColorC", PickRandom(_config.ClothColors));
			material.SetColor("_ColorD", Color.white);
		}

		public static IList<Color> HairColors { get { return _config.HairColors; } }
		public static IList<Color> SkinColors { get { return _config.SkinColors; } }
		public static IList<Color> ClothColors { get { return _config.ClothColors; } }

		public static Color PickRandomHairColor() { return PickRandom(_config.HairColors); }
		public static Color PickRandomSkinColor() { return PickRandom(_config.SkinColors); }
		public static Color PickRandomClothColor() { return PickRandom(_config.ClothColors); }

		/// <summary>
		/// Random.Range with int arguments excludes the upper bound, so for a Count of 3 the index
		/// is 0, 1 or 2. An empty list makes ElementAt throw.
		/// </summary>
		private static Color PickRandom(IList<Color> source) {
			return source.ElementAt(UnityEngine.Random.Range(0, source.Count));
		}

		/// <summary>
		/// Needs at least one SkinnedMeshRenderer in the instance or its children, because FindRoot
		/// takes the first merged bone. Also needs an Animator on the instance itself for the final
		/// Rebind.
		/// </summary>
		public static void MeshBake(GameObject instance, Material material) {

			var smrs = instance.GetComponentsInChildren<SkinnedMeshRenderer>();

			var combine = new List<CombineInstance>();
			var bones = new List<Transform>();
			var bindPoses = new List<Matrix4x4>();
			var boneWeights = new List<BoneWeight>();

			// Maps each bone Transform to its index in the merged bones list, so a bone shared by
			// several renderers appears only once.
			var boneMap = new Dictionary<Transform, int>();


			// Build a combined array of all bones and bindposes, combining common transforms.
			foreach (var smr in smrs) {
				var smrBones = smr.bones;
				var smrBindPoses = smr.sharedMesh.bindposes;

				// Assumes each renderer's bones and its mesh's bindposes line up index for index.
				// The first bindpose seen for a shared bone is the one kept.
				for (var i = 0; i < smrBones.Length; i++) {
					var bone = smrBones[i];
					var bindPose = smrBindPoses[i];

					if (!boneMap.ContainsKey(bone)) {
						var index = bones.Count;
						boneMap[bone] = index;
						bones.Add(bone);
						bindPoses.Add(bindPose);
					}

				}

				// Bone weights use the renderer's local bone indices, and each is translated to
				// its merged index. For example, if this renderer's bone 2 was merged at index 7,
				// a boneIndex0 of 2 becomes 7. Weights are appended in renderer order, which
				// matches the vertex order CombineMeshes produces from the combine list built in
				// the same order.
				var smrBoneWeights = smr.sharedMesh.boneWeights;
				foreach (var bw in smrBoneWeights) {
					var newbw = bw;
					newbw.boneIndex0 = boneMap[smrBones[bw.boneIndex0]];
					newbw.boneIndex1 = boneMap[smrBones[bw.boneIndex1]];
					newbw.boneIndex2 = boneMap[smrBones[bw.boneIndex2]];
					newbw.boneIndex3 = boneMap[smrBones[bw.boneIndex3]];

					boneWeights.Add(newbw);
				}
			}

			foreach (var smr in smrs) {
				var ci = new CombineInstance();
				ci.mesh = smr.sharedMesh;
				// Bakes each part's world matrix into the combined vertices.
				ci.transform = smr.transform.localToWorldMatrix;
				combine.Add(ci);
			}

			var mergedMesh = new GameObject("baked_geometry");
			// The new child sits at the instance's origin with no local rotation.
			mergedMesh.transform.parent = instance.transform;
			mergedMesh.transform.localPosition = Vector3.zero;
			mergedMesh.transform.localRotation = Quaternion.identity;
			// We need to add a SkinnedMeshRenderer to the mesh
			var renderer = mergedMesh.AddComponent<SkinnedMeshRenderer>();
			renderer.bones = bones.ToArray();
			renderer.rootBone = FindRoot(bones);

			renderer.sharedMesh = new Mesh();

			// mergeSubMeshes true gives a single submesh for the one material, and useMatrices
			// true applies the matrices above. Bone weights and bindposes are assigned after
			// combining because CombineMeshes rebuilds the mesh data.
			renderer.sharedMesh.CombineMeshes(combine.ToArray(), true, true);
			renderer.sharedMesh.boneWeights = boneWeights.ToArray();
			renderer.sharedMesh.bindposes = bindPoses.ToArray();
			renderer.sharedMaterial = material;
			// Bounds are recalculated only after the vertices are in place.
			renderer.sharedMesh.RecalculateBounds();

			// Don't create shadows.
			renderer.receiveShadows = false;
			renderer.useLightProbes = false;
			renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

			// Runs only after the source meshes have been copied into the new mesh.
			Prune(instance.transform, smrs);

			Animator animator = instance.GetComponent<Animator>();
			// Makes the Animator re-resolve its bindings against the changed hierarchy.
			animator.Rebind();
		}

		/// <summary>
		/// For each renderer, walks up the parents until it reaches breakingPoint and keeps the
		/// last Transform before it, which is the direct child of breakingPoint holding that
		/// renderer. The HashSet keeps a child shared by several renderers from being destroyed
		/// twice.
		/// </summary>
		private static void Prune(Transform breakingPoint, SkinnedMeshRenderer[] smrs) {
			var parts = new HashSet<GameObject>();
			foreach (var smr in smrs) {
				var parent = smr.gameObject.transform;
				Transform prev = null;
				while (parent != null && parent != breakingPoint) {
					prev = parent;
					parent = prev.parent;
				}

				parts.Add(prev.gameObject);
			}
			foreach (var part in parts) GameObject.Destroy(part);
		}

		/// <summary>
		/// Climbs parents from the first merged bone while they are still in the list, returning
		/// the highest ancestor that is a merged bone. For example, with bones Hips, Spine and Head
		/// and Spine listed first, it goes Spine, then Hips, stops at Hips' parent and returns
		/// Hips.
		/// </summary>
		private static Transform FindRoot(List<Transform> combinedBones) {
			// Find the first bone in the list
			var current = combinedBones.First();
			Transform parent = null;

			while (current != null && combinedBones.Contains(current)) {
				parent = current;
				current = parent.parent;
			}

			return parent;
		}


		/// <summary>
		/// Each grandchild of a "_geometry" child is a level group whose children are alternative
		/// batches. Batches named in activePartNames are activated and the rest deactivated, and
		/// several matches in one group all stay active.
		/// </summary>
		public static void CustomizeVariantWithPartNames(GameObject instance, IEnumerable<string> activePartNames) {
			foreach (Transform child in instance.transform) {
				if (!child.name.EndsWith("_geometry")) {
					continue;
				}

				foreach (Transform levelGroup in child) {
					bool successFullyReplaced = false;
					foreach (Transform batch in levelGroup) {
						if (activePartNames.Contains(batch.gameObject.name)) {
							// Activate correct color variant
							batch.gameObject.SetActive(true);
							successFullyReplaced = true;
						} else {
							// Deactivate others
							batch.gameObject.SetActive(false);
						}
					}

					// if we didn't find anything to replace, take the first replacement
					if (!successFullyReplaced) {
						// The loop breaks immediately, so only the first batch is activated as a
						// fallback. An empty group is left as is.
						foreach (Transform batch in levelGroup) {
							batch.gameObject.SetActive(true);
							break;
						}
					}
				}
			}
		}


		/// <summary>
		/// Activates exactly one randomly chosen batch per level group and records its name in
		/// traversal order. A group with no children gives index 0, and GetChild fails.
		/// </summary>
		public static List<string> RandomizeVariants(GameObject instance) {
			var colors = new List<string>();
			foreach (Transform child in instance.transform) {
				if (!child.name.EndsWith("_geometry")) {
					continue;
				}

				foreach (Transform levelGroup in child) {
					int count = levelGroup.childCount;
					int activeIndex = UnityEngine.Random.Range(0, count);
					foreach (Transform batch in levelGroup) {
						// Deactivate all
						batch.gameObject.SetActive(false);
					}
					// Activate correct color variant
					levelGroup.GetChild(activeIndex).gameObject.SetActive(true);
					colors.Add(levelGroup.GetChild(activeIndex).gameObject.name);
				}
			}
			return colors;
		}
	}
}
