/*
 * Debug tooling on one component. While DebugConsole is on, messages raised through
 * Logger.LoggingMessage are queued and drawn in a scrolling panel near the bottom of the screen.
 * In the editor, a coroutine forces garbage collection while LogGarbage is set, or once after
 * LogGarbageOnce. It logs the kilobytes freed and a static InstanceCount read from GameEntity and
 * from every class implementing IGameEntityModule. ExtendedInfo attaches or removes an
 * ExtendedDebugInfo. LoadAllTiles, on the context menu, clears entities and reloads every dummy
 * tile through the message bus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.LevelGeneration;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Terrain.Messages;
using GalsaNia.Quatatia.WebServices.Batches;
using UnityEngine;

public class Debugging : MonoBehaviour {
    public bool LogGarbage;
    public bool LogGarbageOnce;

    private Vector2 _scrollPosition;
    private readonly Queue<string> _messages = new Queue<string>();

    public bool DebugConsole { get; set; }

    /// <summary>
    /// Write-only toggle: true adds an ExtendedDebugInfo only if none is attached, false destroys
    /// the attached one, and repeating the current value does nothing.
    /// </summary>
    public bool ExtendedInfo {
        set {
            if (value && GetComponent<ExtendedDebugInfo>() == null) {
                gameObject.AddComponent<ExtendedDebugInfo>();
            } else if (!value && GetComponent<ExtendedDebugInfo>() != null) {
                Destroy(GetComponent<ExtendedDebugInfo>());
            }
        }
    }

    private void Awake() {
        // Messages logged before Awake, or while DebugConsole is off, are never queued.
        Logger.LoggingMessage += Logger_LoggingMessage;
        StartCoroutine(Garbage());
        Profiler.maxNumberOfSamplesPerFrame = -1;
    }

    private IEnumerator Garbage() {
        // Outside the editor the coroutine yields once and ends, so garbage logging is
        // editor-only.
        if (Application.isEditor) {
            // Built once at start from all assemblies loaded at that moment: GameEntity plus every
            // class assignable to IGameEntityModule.
            var toObserve = new[] { typeof(GameEntity) }
                .Concat(
                    AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(each => each.GetTypes())
                        .Where(each => each.IsClass && typeof(IGameEntityModule).IsAssignableFrom(each))
                ).ToArray();

            while (true) {
                // With both flags off the loop only polls every five seconds, so a flag set in the
                // inspector takes effect within that interval.
                if (!LogGarbage && !LogGarbageOnce) {
                    yield return new WaitForSeconds(5f);
                    continue;
                }

                var collectedKb = CollectAllGarbageReturnsCollectedKb();
                var sb = new StringBuilder("[GC]Collected " + collectedKb + " kBytes of Garbage");
                sb.AppendLine();
                foreach (var each in toObserve) {
                    sb.AppendLine(LogInstances(each));
                }
                Logger.Log(sb.ToString());

                // Clearing only the one-shot flag makes LogGarbageOnce yield a single report,
                // while LogGarbage keeps reporting every five seconds.
                LogGarbageOnce = false;
                yield return new WaitForSeconds(5f);
            }
        }
        yield return null;
    }

    private static int CollectAllGarbageReturnsCollectedKb() {
        // MaxValue against 0 guarantees the first pass runs.
        var current = long.MaxValue;
        long after = 0;
        long collected = 0;
        // Repeats forced full collections until a pass frees nothing measurable, summing each
        // pass. For example, 5000 kB to 4000 kB and then 4000 kB to 4000 kB stops on the second
        // pass and reports 1000.
        while (current != after) {
            current = GC.GetTotalMemory(false);
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            GC.WaitForPendingFinalizers();
            after = GC.GetTotalMemory(true);
            collected += current - after;
        }
        // Integer division truncates, so fewer than 1024 freed bytes report as 0.
        return (int)(collected / 1024);
    }

    /// <summary>
    /// Reads a public static field named InstanceCount by reflection; a type without it throws
    /// MissingFieldException and gets the fallback text.
    /// </summary>
    private string LogInstances(Type type) {
        try {
            return string.Format("Instances of {0}: {1}",
                type.Name,
                type.InvokeMember(
                    "InstanceCount",
                    BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField,
                    null,
                    null,
                    null
                ));
        } catch (MissingFieldException) {
            return string.Format("Instances of {0} cannot be determined", type.Name);
        }
    }

    private void Logger_LoggingMessage(object sender, LogEventArgs e) {
        if (!DebugConsole) {
            return;
        }

        _messages.Enqueue(e.message);
    }

    private void OnGUI() {
        if (DebugConsole) {
            // Inset 10 pixels at the sides and 250 pixels tall, ending 50 pixels above the bottom
            // edge.
            GUILayout.BeginArea(new Rect(10, Screen.height - 300, Screen.width - 20, 250));
            _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
            GUILayout.BeginVertical();
            foreach (var message in _messages) {
                GUILayout.Label(message);
            }
            GUILayout.EndVertical();
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }
    }

    [ContextMenu("LoadAllTiles")]
    public void LoadAllTiles() {
        var bus = ServiceLocator.Instance.GetService<IMessageBus>();
        var park = ServiceLocator.Instance.GetService<IInstanceManager>().Current;

        var entities = park.EntityManager.GetEntities();
        // Entities carrying a PlayerModule or an AdvisorModule survive the purge.
        entities = entities.Where(e => !e.HasModule<PlayerModule>() && !e.HasModule<AdvisorModule>());
        park.EntityManager.RemoveEntities(entities);

        // Only the first LoadLevelMessage carries true; every later tile is sent with false.
        var first = true;

        foreach (var tile in ServiceLocator.Instance.GetService<ILevelGenerationManager>().DummyTiles) {
            // The level name is the tile id plus one, and the bounds' Z is negated into PosZ.
            var level = new LevelInfo
            {Name = tile.Id + 1, PosX = tile.Bounds.X, PosY = tile.Bounds.Y, PosZ = -tile.Bounds.Z};
            bus.Publish(new LoadLevelMessage(this, level, first));
            first = false;
        }

        // Requires the player's renderer to be a MeshRenderModule whose prefab has a Dude
        // component.
        var renderer = PlayerModule.Instance.Owner.Renderer as MeshRenderModule;
        renderer.PrefabInstance.GetComponent<global::GalsaNia.Quatatia.Dude.Dude>().MoveToCell((Cell.GetCell(10, 10)));
        // Park data and completion messages go out only after every tile's load message has been
        // published.
        bus.Publish(new ParkReceivedMessage(this, park.ParkManager.ParkData));
        bus.Publish(new CompleteParkHandledMessage(this));
    }
}
