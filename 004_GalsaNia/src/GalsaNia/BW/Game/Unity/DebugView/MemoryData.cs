/*
 * Takes snapshots of every loaded Unity object and groups each into a MemoryDataType category.
 * RefreshData counts objects per category and builds a text summary that shows the change since
 * the previous sample. DumpData also measures each object's runtime memory and writes a
 * per-category report to a timestamped .log file. Print draws both actions as immediate-mode GUI
 * buttons. Both snapshots write the same TypeCount dictionary, so the next RefreshData reports its
 * change against whichever snapshot ran last.
 */
namespace GalsaNia.BW.Game.Unity.DebugView
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using UnityEngine;

    using Object = UnityEngine.Object;

    public class MemoryData
    {
        /// <summary>
        /// Text that Print shows. Only RefreshData rebuilds it, so a dump does not change what is
        /// displayed.
        /// </summary>
        private string dataString = string.Empty;

        /// <summary>
        /// The dictionaries start out empty rather than null, so Clear, Print and the first
        /// RefreshData can run before any snapshot exists.
        /// </summary>
        public MemoryData()
        {
            OldTypeCount = new SortedDictionary<MemoryDataType, int>();
            TypeCount = new SortedDictionary<MemoryDataType, int>();
            TypeMemory = new SortedDictionary<MemoryDataType, long>();
        }

        public string Scene { get; set; }

        public int Total { get; set; }

        public long TotalMem { get; set; }

        /// <summary>
        /// Counts from the previous RefreshData, used only to work out the per-category change.
        /// </summary>
        public SortedDictionary<MemoryDataType, int> OldTypeCount { get; set; }

        public SortedDictionary<MemoryDataType, int> TypeCount { get; set; }

        public SortedDictionary<MemoryDataType, long> TypeMemory { get; set; }

        /// <summary>
        /// Resets the scene, the totals and the current counts and memory. OldTypeCount and the
        /// displayed text are left as they were.
        /// </summary>
        public void Clear()
        {
            Scene = string.Empty;
            Total = 0;
            TotalMem = 0;
            TypeCount.Clear();
            TypeMemory.Clear();
        }

        /// <summary>
        /// Swaps the current counts into OldTypeCount and recounts into a new dictionary, so the
        /// old and new counts are separate objects during the comparison.
        /// </summary>
        public void RefreshData(string sceneName)
        {
            Debug.Log("refresh!");
            Scene = sceneName;
            // FindObjectsOfTypeAll also returns assets and inactive or hidden objects, not just
            // objects in the scene.
            var objects = Resources.FindObjectsOfTypeAll(typeof(Object));
            Total = objects.Length;

            OldTypeCount = TypeCount;
            TypeCount = new SortedDictionary<MemoryDataType, int>();


            foreach (var obj in objects)
            {
                var type = GetType(obj);

                if (!TypeCount.ContainsKey(type))
                {
                    TypeCount.Add(type, 0);
                }

                TypeCount[type] = TypeCount[type] + 1;
            }

            dataString = string.Empty;
            foreach (var typeCount in TypeCount)
            {
                // The "0000" format pads to four digits, so 7 becomes "0007"; counts above 9999
                // print in full and the columns then no longer line up.
                dataString = dataString + typeCount.Value.ToString("0000") + "\t" + typeCount.Key;
                if (OldTypeCount.ContainsKey(typeCount.Key))
                {
                    // Example: a previous Mesh count of 100 and a current one of 120 gives the
                    // line "0120\tMesh\t20". A category that is new or unchanged gets no diff
                    // column.
                    var diff = typeCount.Value - OldTypeCount[typeCount.Key];
                    if (diff != 0)
                    {
                        dataString = dataString + "\t" + diff;
                    }
                }

                dataString = dataString + "\n";
            }
        }

        /// <summary>
        /// Rebuilds TypeCount and TypeMemory from scratch and collects every object into a
        /// per-category list. It then writes totals, per-category lines, Mono heap figures and
        /// finally each object sorted within its category.
        /// </summary>
        public void DumpData(string sceneName)
        {
            Scene = sceneName;
            TypeCount.Clear();
            TypeMemory.Clear();

            var objects = Resources.FindObjectsOfTypeAll(typeof(Object));
            var list = new SortedDictionary<MemoryDataType, List<MemoryDataSet>>();

            Total = 0;
            TotalMem = 0;
            foreach (var obj in objects)
            {
                var data = new MemoryDataSet();
                data.Type = GetType(obj);
                data.Name = obj.name;
                data.Id = obj.GetInstanceID();
                data.TypeName = obj.GetType().FullName;
                // The size is the object's runtime memory as reported by the profiler, so the
                // totals only sum what the profiler measures.
                data.Size = Profiler.GetRuntimeMemorySize(obj);

                // The three dictionaries gain a key together here, so any category present in one
                // is present in all three when the report is written.
                if (!list.ContainsKey(data.Type))
                {
                    list.Add(data.Type, new List<MemoryDataSet>());
                    TypeMemory.Add(data.Type, 0);
                    TypeCount.Add(data.Type, 0);
                }

                list[data.Type].Add(data);
                TypeMemory[data.Type] = TypeMemory[data.Type] + data.Size;
                TypeCount[data.Type] = TypeCount[data.Type] + 1;
                Total++;
                TotalMem += data.Size;
            }

            // The file name is built from the current time plus the scene, so dumps taken within
            // the same second for the same scene share a name.
            var file = File.CreateText(GetFilename(sceneName));
            file.WriteLine(sceneName);
            file.WriteLine("--");
            file.WriteLine();

            file.WriteLine(GetMemString(TotalMem) + "\t" + Total + "\t Total");

            foreach (var typeMemory in TypeMemory)
            {
                file.WriteLine(GetMemString(typeMemory.Value) + "\t" + GetPercentString(typeMemory.Value, TotalMem) + "\t"
                               + TypeCount[typeMemory.Key] + "\t" + typeMemory.Key);
            }

            file.WriteLine();

            file.WriteLine("MonoUsedSize:\t" + GetMemString(Profiler.GetMonoUsedSize()));
            file.WriteLine("MonoHeapSize:\t" + GetMemString(Profiler.GetMonoHeapSize()));
            file.WriteLine();

            foreach (var memoryCollection in list)
            {
                file.WriteLine("#### " + memoryCollection.Key + " ####");
                // Uses MemoryDataSet.CompareTo, which puts the largest objects first.
                memoryCollection.Value.Sort();

                // Percentages in this section are relative to the category's total, not to the
                // overall total.
                var memory = TypeMemory[memoryCollection.Key];
                foreach (var data in memoryCollection.Value)
                {
                    file.WriteLine(GetMemString(data.Size) + "\t" + GetPercentString(data.Size, memory) + "\t" + data.TypeName + "\t"
                                   + (string.IsNullOrEmpty(data.Name) ? "-" : data.Name));
                }

                file.WriteLine();
            }

            file.Close();
            Debug.Log("Dump created!");
        }

        /// <summary>
        /// The checks run in order and the first match wins. RenderTexture is tested before Texture
        /// because it derives from Texture, and the specific types come before the broad Component
        /// check. An object named "AudioManager" is categorised by its name before any type check.
        /// </summary>
        private MemoryDataType GetType(Object obj)
        {
            if (obj.name == "AudioManager")
            {
                return MemoryDataType.AudioManager;
            }

            if (IsType<Mesh>(obj))
            {
                return MemoryDataType.Mesh;
            }

            if (IsType<RenderTexture>(obj))
            {
                return MemoryDataType.RenderTexture;
            }

            if (IsType<Texture>(obj))
            {
                return MemoryDataType.Texture;
            }

            if (IsType<AudioClip>(obj))
            {
                return MemoryDataType.Audio;
            }

            if (IsType<AnimationClip>(obj))
            {
                return MemoryDataType.Animation;
            }

            if (IsType<Material>(obj))
            {
                return MemoryDataType.Materials;
            }

            if (IsType<Shader>(obj))
            {
                return MemoryDataType.Shader;
            }

            if (IsType<MonoBehaviour>(obj))
            {
                return MemoryDataType.Script;
            }

            if (IsType<AssetBundle>(obj))
            {
                return MemoryDataType.AssetBundle;
            }

            if (IsType<GameObject>(obj))
            {
                return MemoryDataType.GameObject;
            }

            if (IsType<ScriptableObject>(obj))
            {
                return MemoryDataType.ScriptableObject;
            }

            if (IsType<Component>(obj))
            {
                return MemoryDataType.Components;
            }

            return MemoryDataType.Other;
        }

        private bool IsType<T>(Object obj)
        {
            return obj is T || obj.GetType().IsSubclassOf(typeof(T));
        }

        /// <summary>
        /// Uses GUILayout, so it only works while Unity is running an OnGUI pass. Both buttons pass
        /// the fixed scene name "default".
        /// </summary>
        internal void Print()
        {
            GUILayout.Label("Scene: " + Scene);
            GUILayout.Label("Total: " + Total);

            GUILayout.Label(dataString);

            if (GUILayout.Button("Sample"))
            {
                RefreshData("default");
            }

            if (GUILayout.Button("Dump"))
            {
                DumpData("default");
            }
        }

        /// <summary>
        /// Reads TypeMemory, which only DumpData fills, so a category missing from the last dump
        /// raises KeyNotFoundException.
        /// </summary>
        public string GetMemString(MemoryDataType type)
        {
            return GetMemString(TypeMemory[type]);
        }

        internal string GetPercentString(MemoryDataType type)
        {
            return GetPercentString(TypeMemory[type], TotalMem);
        }

        /// <summary>
        /// Picks a unit by size: 512 gives "512 b", 1536 gives "1.500 kb" and 5242880 gives "5.000
        /// mb".
        /// </summary>
        private string GetMemString(long value)
        {
            if (value < 1024)
            {
                return value + " b";
            }

            if (value < 1024 * 1024)
            {
                return (value / 1024D).ToString(".000") + " kb";
            }

            return (value / (1024D * 1024D)).ToString(".000") + " mb";
        }

        /// <summary>
        /// Formats with two decimals: 25 of 200 gives "12.50%". The values are doubles, so a max of
        /// zero yields NaN or infinity rather than an exception.
        /// </summary>
        private string GetPercentString(double value, double max)
        {
            return (value / max * 100).ToString("0.00") + "%";
        }

        /// <summary>
        /// Builds year-month-day-hour-minute-second, with each part padded to at least two digits.
        /// The scene name, minus any "scenes_" text, is appended after a space unless the platform
        /// is XBOX360; for example "scenes_Menu" adds " Menu".
        /// </summary>
        private string GetFilename(string scene)
        {
            var dataTime = DateTime.Now;
            var filename = dataTime.Year.ToString("00") + "-" + dataTime.Month.ToString("00") + "-" + dataTime.Day.ToString("00") + "-"
                           + dataTime.Hour.ToString("00") + "-" + dataTime.Minute.ToString("00") + "-" + dataTime.Second.ToString("00");

            if (!string.IsNullOrEmpty(scene) && Application.platform != RuntimePlatform.XBOX360)
            {
                filename += " " + scene.Replace("scenes_", string.Empty);
            }

            filename += ".log";
            return Path.Combine(GetDumpPath(), filename);
        }

        /// <summary>
        /// Chooses the folder by platform. Only the fallback branch creates its folder; the other
        /// branches assume their path already exists.
        /// </summary>
        public static string GetDumpPath()
        {
            var path = string.Empty;
            if (Application.platform == RuntimePlatform.XBOX360)
            {
                path = Application.dataPath;
            }
            else if (Application.platform == RuntimePlatform.PS3)
            {
                path = Application.dataPath;
                path = Path.Combine(path, "..");
                path = Path.Combine(path, "..");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                path = Application.persistentDataPath;
            }
            else
            {
                // On desktop and other unlisted platforms, dumps go to STEIN/memdump under the
                // user's documents folder.
                path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                path = Path.Combine(path, "STEIN");
                path = Path.Combine(path, "memdump");

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }

            return path;
        }

        internal string GetTotalMemString()
        {
            return GetMemString(TotalMem);
        }
    }

    /// <summary>
    /// One object's entry in a dump: its category, name, instance id, full type name and measured
    /// size.
    /// </summary>
    internal class MemoryDataSet : IComparable
    {
        public MemoryDataSet()
        {
        }

        public MemoryDataType Type { get; set; }

        public string Name { get; set; }

        public string TypeName { get; set; }

        public int Id { get; set; }

        public int Size { get; set; }

        /// <summary>
        /// Orders by size descending, because the other object's size is compared to this one's.
        /// Equal sizes fall back to name, also in reverse order.
        /// </summary>
        public int CompareTo(object obj)
        {
            var data = obj as MemoryDataSet;
            if (data != null)
            {
                var result = data.Size.CompareTo(Size);
                if (result == 0)
                {
                    result = data.Name.CompareTo(Name);
                }

                return result;
            }

            // Objects of another type are ordered by comparing hash codes.
            return obj.GetHashCode().CompareTo(GetHashCode());
        }
    }
}
