using System;

namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// Declares that the marked entity module works together with a module of ModuleType, for
    /// example a gambler with the gamble it runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class GameEntityModuleDependencyAttribute : Attribute
    {
        private readonly Type _moduleType;

        public GameEntityModuleDependencyAttribute(Type moduleType)
        {
            _moduleType = moduleType;
        }

        public Type ModuleType
        {
            get { return _moduleType; }
        }
    }
}
