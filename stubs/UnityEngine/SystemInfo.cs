// Stands in for the Unity engine: SystemInfo, Caching, Profiler and LayerMask, facts about the running player.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>Stable for this machine and user: a hash of their names.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    /// <summary>The download cache; there is nothing to prepare, so it is always ready.</summary>
    public static class Caching
    {
        public static bool ready { get { return true; } }
    }

    public static class Profiler
    {
        public static int maxNumberOfSamplesPerFrame { get; set; }

        /// <summary>Stand-in objects have no native memory.</summary>
        public static int GetRuntimeMemorySize(Object o) { return 0; }
        public static uint GetMonoUsedSize() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
        public static uint GetMonoHeapSize() { return (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().HeapSizeBytes); }
    }

    public struct LayerMask
    {
        private static readonly List<string> Names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null
        };

        /// <summary>Built-in layers keep their numbers; the game's own layers get 8, 9, ... in order of first use.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = Names.IndexOf(layerName);
            if (i >= 0 || string.IsNullOrEmpty(layerName) || Names.Count >= 32) return i;
            Names.Add(layerName);
            return Names.Count - 1;
        }
    }
}
