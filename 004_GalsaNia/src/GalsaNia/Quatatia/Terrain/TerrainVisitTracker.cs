/*
 * Records which grid cells the player's dude has entered in daily parks. It publishes
 * DudeEnteredNewCellMessage the first time each cell is reached. Bus subscriptions made in the
 * constructor drive everything: dude creation decides whether to track and restores or resets data
 * for the current park, and moves add cells. A park switch (daily parks only) or game termination
 * writes the data to a binary file under persistentDataPath. One park's visits are stored at a
 * time.
 */
namespace GalsaNia.Quatatia.Terrain
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.IO;
    using Core.Game;
    using Core.Messages;
    using Dude;
    using Helper;
    using Modules.Error;
    using Modules.Mongo;
    using Park;
    using Park.Messages;
    using User.Messages;

    #endregion

    public class TerrainVisitTracker
    {
        #region Filenames

        private const string PathOfStoredVisits = "Terrain";
        private const string FileOfStoredVisits = "VisitData";

        #endregion

        #region Fields

        /// <summary>
        /// The park the visit data belongs to. It stays null until data is restored or reset.
        /// </summary>
        private string _currentLevelId;
        /// <summary>
        /// Set only when a dude is created in a daily park. Moves are ignored otherwise.
        /// </summary>
        private bool track;
        private IMessageBus _bus;

        private EnsuredService<IInstanceManager> _instanceManager = new EnsuredService<IInstanceManager>();

        #endregion

        public TerrainVisitTracker(IMessageBus bus)
        {
            VisitedPositions = new Dictionary<int, List<int>>();

            _bus = bus;
            _bus.Subscribe<DudeMovedMessage>(OnDudeMoved);
            _bus.Subscribe<DudeCreatedMessage>(OnDudeCreated);
            _bus.Subscribe<ParkSwitchingMessage>(OnParkSwitching);
            _bus.Subscribe<TerminateGameMessage>(OnGameTerminated);
        }

        /// <summary>
        /// Maps a column x to the list of visited rows y.
        /// </summary>
        public Dictionary<int, List<int>> VisitedPositions { get; private set; }

        private void ResetTracking()
        {
            VisitedPositions.Clear();
            _currentLevelId = _instanceManager.Service.Current.ParkManager.ParkData.Id;
        }

        private void OnDudeCreated(DudeCreatedMessage msg)
        {
            if (_instanceManager.Ensured)
            {
                if (_instanceManager.Service.Current.IsDaily)
                {
                    track = true;

                    // The file is read only while no park ID is known, and used only when its
                    // stored ID matches the current park. A mismatch leaves the ID null, so the
                    // reset below runs.
                    if (_currentLevelId == null)
                    {
                        var map = LoadVisits();

                        if (map != null && map.MapId == _instanceManager.Service.Current.ParkManager.ParkData.Id)
                        {
                            VisitedPositions = map.visited;
                            _currentLevelId = map.MapId;
                        }
                    }

                    // Entering a different park discards all visits held in memory.
                    if (_instanceManager.Service.Current.ParkManager.ParkData.Id != _currentLevelId)
                    {
                        ResetTracking();
                    }

                    // Counts the spawn cell, so the starting position publishes its message too.
                    if (msg.Dude.ActualNavigationNode != null)
                    {
                        var cell = msg.Dude.ActualNavigationNode.Center.FromWorldCell();
                        UpdateWithCell(cell);
                    }
                }
                else
                {
                    track = false;
                }
            }
        }

        private void OnParkSwitching(ParkSwitchingMessage obj)
        {
            // Saves only when the park being left is a daily one.
            if (_instanceManager.Service.Current.IsDaily)
                StoreVisitedCells();
        }

        private void OnGameTerminated(TerminateGameMessage obj)
        {
            StoreVisitedCells();
        }

        private void OnDudeMoved(DudeMovedMessage msg)
        {
            if (track)
                UpdateWithCell(msg.NewCell);
        }

        private void UpdateWithCell(Cell c)
        {
            var x = c.X;
            var y = c.Y;

            List<int> list;
            // For example, visiting (3,5) and then (3,7) gives {3: [5, 7]}. Entering (3,5) again
            // publishes nothing.
            if (!VisitedPositions.TryGetValue(x, out list))
            {
                list = new List<int>();
                VisitedPositions.Add(x, list);
            }

            if (!list.Contains(y))
            {
                list.Add(y);
                _bus.Publish(new DudeEnteredNewCellMessage(this, x, y));
            }
        }

        [Serializable]
        private class StoredMap
        {
            public string MapId;
            public Dictionary<int, List<int>> visited;
        }

        private string GetStoragePath()
        {
            var path = Path.Combine(UnityEngine.Application.persistentDataPath, PathOfStoredVisits);
            // Creates the folder if needed, so saving never fails on a missing directory.
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            var filename = Path.Combine(path, FileOfStoredVisits);
            return filename;
        }

        public void StoreVisitedCells()
        {
            // File layout: a bool for whether an ID is present, the ID string, the column count,
            // then for each column x, its y count and its Int32 values. For example, ID "p" with
            // {3: [5, 7]} writes true, "p", 1, 3, 2, 5, 7.
            var map = new StoredMap {MapId = _currentLevelId, visited = VisitedPositions};

            // Any I/O error is swallowed, so a failed save leaves no trace, and the previous file
            // may already be truncated by FileMode.Create.
            try
            {
                using (var stream = File.Open(GetStoragePath(), FileMode.Create))
                using (var writer = new BinaryWriter(stream))
                {
                    writer.Write(map.MapId != null);
                    if (map.MapId != null)
                        writer.Write(map.MapId);

                    writer.Write(map.visited.Count);
                    foreach (var entry in map.visited)
                    {
                        writer.Write(entry.Key);
                        writer.Write(entry.Value.Count);
                        foreach (var y in entry.Value)
                            writer.Write(y);
                    }

                    writer.Flush();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads fields in exactly the order StoreVisitedCells writes them. A missing file or any
        /// read error, such as a truncated file, returns null, which behaves like having no saved
        /// data.
        /// </summary>
        private StoredMap LoadVisits()
        {
            try
            {
                if (File.Exists(GetStoragePath()))
                {
                    using (Stream stream = File.Open(GetStoragePath(), FileMode.Open))
                    using (var reader = new BinaryReader(stream))
                    {
                        stream.Seek(0, SeekOrigin.Begin);

                        var map = new StoredMap {visited = new Dictionary<int, List<int>>()};

                        if (reader.ReadBoolean())
                            map.MapId = reader.ReadString();

                        var columns = reader.ReadInt32();
                        for (var i = 0; i < columns; i++)
                        {
                            var x = reader.ReadInt32();
                            var count = reader.ReadInt32();
                            var list = new List<int>();
                            for (var j = 0; j < count; j++)
                                list.Add(reader.ReadInt32());
                            // The indexer overwrites a repeated column instead of throwing as Add
                            // would.
                            map.visited[x] = list;
                        }

                        return map;
                    }
                }
            }
            catch
            {
            }

            return null;
        }
    }
}
