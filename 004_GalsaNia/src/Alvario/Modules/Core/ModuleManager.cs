/*
 * Keeps one IModule instance per type in a static dictionary. The key is the generic argument T
 * used at the call, not the object's runtime type, so a module registered as T must be fetched and
 * unregistered with that same T. RegisterModule stores the module and calls OnRegister.
 * OnFinishLoading then calls OnGameInitialized on every registered module. The unregister methods
 * Dispose each module before removing it.
 */
namespace Alvario.Modules.Core
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    public static class ModuleManager
    {
        private static readonly Dictionary<Type, IModule> Modules = new Dictionary<Type, IModule>();

        public static T RegisterModule<T>(T module) where T : IModule
        {
            try
            {
                // Add throws on a duplicate key, so OnRegister is skipped for the second module.
                // The error is only logged as a warning, and the module passed in is still
                // returned.
                Modules.Add(typeof(T), module);
                module.OnRegister();
                UnityEngine.Debug.Log("Registered: " + typeof(T));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("Module cannot be registered! " + e);
            }

            return module;
        }

        public static T GetModule<T>() where T : IModule
        {
            try
            {
                IModule module;
                // For an unregistered type, TryGetValue leaves module null, so a reference-type T
                // gets null back instead of an exception.
                Modules.TryGetValue(typeof(T), out module);

                return (T)module;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void UnregisterModule<T>() where T : IModule
        {
            IModule module;
            if (Modules.TryGetValue(typeof(T), out module))
            {
                UnityEngine.Debug.Log("Unregistering " + module);
                module.Dispose();
                Modules.Remove(typeof(T));
            }
        }

        public static void UnregisterAllModules()
        {
            var keys = Modules.Keys.ToArray();
            UnityEngine.Debug.Log("Unregistering all modules");

            // The loop walks a key snapshot taken before any removal, so Remove never changes the
            // collection being iterated.
            for (var i = keys.Length - 1; i >= 0; i--)
            {
                Modules[keys[i]].Dispose();
                Modules.Remove(keys[i]);
            }

            Modules.Clear();
        }

        public static void OnFinishLoading()
        {
            // This enumerates the live dictionary, so a module that registers or unregisters
            // another module inside OnGameInitialized makes the loop throw
            // InvalidOperationException.
            foreach (var module in Modules)
            {
                module.Value.OnGameInitialized();
            }
        }
    }
}
