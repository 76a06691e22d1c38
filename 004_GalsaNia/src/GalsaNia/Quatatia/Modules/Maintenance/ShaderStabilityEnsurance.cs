/*
 * Checks on Awake that the mesh renderers below this object, inactive ones included, use every
 * listed shader at least once. If any are missing, it throws an exception naming them.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Maintenance
{
    public class ShaderStabilityEnsurance : MonoBehaviour
    {
        private string[] _neededShaders = new string[]
        {
            "KA Base/Ground SinglePass VertexLit",
            "KA Base/WavingWater SinglePass VertexLit",
            "KA Base/Overlay SinglePass VertexLit",
            "KA Base/Groundoverlay SinglePass VertexLit"
        };

        public ShaderStabilityEnsurance()
        {
        }

        public void Awake()
        {
            var remainingShaders = _neededShaders.ToList();

            var renderers = GetComponentsInChildren<MeshRenderer>(true);

            foreach (var renderer in renderers)
            {
                foreach (var material in renderer.materials)
                {
                    // Each found name is crossed off once; later materials with the same shader
                    // change nothing.
                    if (remainingShaders.Contains(material.shader.name))
                    {
                        remainingShaders.Remove(material.shader.name);
                    }
                }
            }

            if (remainingShaders.Count > 0)
            {
                // For example, if only the Ground and WavingWater shaders are found, the message
                // lists the Overlay and Groundoverlay names, comma-separated.
                throw new Exception("You dont load some shaders, this will cause Problems on some devices...\n Missing Shaders:\n" + string.Join(",", remainingShaders.ToArray()));
            }
        }
    }
}
