// Runs GalsaNia from Bootstrap against the game server stand-in: dotnet run --project example -- [frames] [port] [debug [switch...]]
// A player's (release) build; "debug" makes the development build, and the names after it turn on the config's debug switches (showlogin, getServerLogins...).
// Lines typed while it runs are the tester's input: a key's name (F11), "click <label>" on an IMGUI button, "type <label>=<text>" into the field after that label.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;

namespace GalsaNia.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
            string port = args.Length > 1 ? args[1] : "5005";
            bool debugBuild = args.Length > 2 && args[2] == "debug";
            var host = new Host();
            host.Start("http://127.0.0.1:" + port + "/", debugBuild, args.Skip(3).ToArray());
            ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<AllInitializedMessage>(m => Console.WriteLine("[Example] AllInitializedMessage"));
            var typed = new ConcurrentQueue<string>();
            new Thread(() => { string line; while ((line = Console.ReadLine()) != null) typed.Enqueue(line.Trim()); }) { IsBackground = true }.Start();
            int ran = 0;
            while (ran < frames && !UnityHost.QuitRequested)
            {
                string line;
                while (typed.TryDequeue(out line))
                {
                    Feed(line);
                }
                ran += host.Run(1);
            }
            Console.WriteLine("Ran " + ran + " frames");
            host.Stop();
        }

        private static void Feed(string line)
        {
            KeyCode key;
            if (line.StartsWith("click "))
            {
                UnityHost.ClickGUI(line.Substring(6));
            }
            else if (line.StartsWith("type ") && line.Contains("="))
            {
                UnityHost.TypeGUI(line.Substring(5, line.IndexOf('=') - 5), line.Substring(line.IndexOf('=') + 1));
            }
            else if (Enum.TryParse(line, true, out key))
            {
                UnityHost.PressKey(key);
            }
            else if (line.Length > 0)
            {
                Console.WriteLine("[Example] not an input: " + line);
            }
        }
    }
}
