using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Alvario.Modules.Core;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Example;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Scripts;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using UnityEngine;

namespace GalsaNia.Tests
{
    /// <summary>
    /// A game started through the example's host against the server stand-in on a port of its
    /// own, with every message the game's bus publishes kept in order. Tests that use it join the
    /// "UnityHost" collection.
    /// </summary>
    public abstract class GameRun : IDisposable
    {
        protected readonly Host _host = new Host();
        protected readonly List<IMessage> _published = new List<IMessage>();

        private readonly bool _debugBuild;
        private readonly string[] _debugSwitches;

        protected GameRun() : this(false)
        {
        }

        /// <summary>The development build (debugBuild) carries the tester's tools; debugSwitches turns on the config's debug switches.</summary>
        protected GameRun(bool debugBuild, params string[] debugSwitches)
        {
            _debugBuild = debugBuild;
            _debugSwitches = debugSwitches;
            // A fresh install: no PlayerPrefs or cache of an earlier game.
            string persistent = System.IO.Path.Combine(AppContext.BaseDirectory, "persistent");
            if (System.IO.Directory.Exists(persistent))
            {
                System.IO.Directory.Delete(persistent, true);
            }
            StartGame();
        }

        /// <summary>Quits the game and starts it again on the same install, as a player's next start.</summary>
        protected void Restart()
        {
            _host.Stop();
            UnityHost.Reset();
            _published.Clear();
            StartGame();
        }

        private void StartGame()
        {
            // Statics that a fresh player process starts without.
            ProductsInParkManager.Instance = null;
            ServiceLocator.Instance = null;
            ModuleManager.UnregisterAllModules();
            // Services that the game's statics look up once and would keep from the previous game.
            foreach (Type type in LazyServiceHolders)
            {
                foreach (FieldInfo service in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => f.FieldType.IsInterface))
                {
                    service.SetValue(null, null);
                }
            }
            // The log listeners that an earlier development build's UnityLogger left on the game's Logger.
            foreach (FieldInfo listener in typeof(GalsaNia.Core.Utils.Logger).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            {
                listener.SetValue(null, null);
            }
            _host.Start(FreeUrl(), _debugBuild, _debugSwitches);
            ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<IMessage>(_published.Add);
        }

        private static readonly Type[] LazyServiceHolders =
        {
            typeof(AbstractCommand), typeof(Loca), typeof(Const), typeof(GalsaNia.Quatatia.Modules.Tasks.Task), typeof(DragDropInputMode),
            typeof(PathBlockerComponent), typeof(MovableObject), typeof(ScrollingTextBehavior),
            // The store that Unity IAP initialised for the previous game's payment module.
            typeof(Alvario.Modules.Payment.PaymentModule)
        };

        public void Dispose()
        {
            _host.Stop();
            UnityHost.Reset();
        }

        protected IEnumerable<T> Of<T>()
        {
            return _published.OfType<T>();
        }

        protected int Index<T>()
        {
            return _published.FindIndex(m => m is T);
        }

        /// <summary>Runs frames (quick ones, or of the given game seconds) until done, at most maxFrames.</summary>
        protected bool RunUntil(Func<bool> done, int maxFrames = 600, float seconds = 0f)
        {
            for (int frame = 0; frame < maxFrames && !done(); frame++)
            {
                if (seconds > 0f)
                {
                    UnityHost.Step(seconds);
                }
                else
                {
                    _host.Step();
                }
            }
            return done();
        }

        private static string FreeUrl()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }
    }
}
