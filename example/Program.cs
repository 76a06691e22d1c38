// Runs GalsaNia from Bootstrap against the game server stand-in: dotnet run --project example -- [frames] [port] [debug [switch...]]
// A player's (release) build; "debug" makes the development build, and the names after it turn on the config's debug switches (showlogin, getServerLogins...).
using System;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;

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
            Console.WriteLine("Ran " + host.Run(frames) + " frames");
            host.Stop();
        }
    }
}
