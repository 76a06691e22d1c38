using System.Collections;
using System.Collections.Generic;

namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Reads the resource definitions of the manifests' "resources" elements and loads resources
    /// by name: the definition goes to the loader named by its loader attribute, and the data to
    /// the type handler named by its type. Resources marked preload start loading as soon as
    /// they, their loader and their handler are known; IsPreloadDone waits for all of them.
    /// </summary>
    /// <example>
    /// &lt;resources&gt;
    ///   &lt;resource name="ui" type="prefab" loader="resources" location="Prefabs/UI" preload="true"/&gt;
    ///   &lt;resource name="hero_anims" type="animations" loader="cdn" location="bundles/{0}/hero" assetbundle="true" base="hero"/&gt;
    /// &lt;/resources&gt;
    /// </example>
    public class ResourceManager : IResourceManager
    {
        private readonly Dictionary<string, IResourceLoader> _loaders = new Dictionary<string, IResourceLoader>();
        private readonly Dictionary<string, IResourceTypeHandler> _typeHandlers = new Dictionary<string, IResourceTypeHandler>();
        private readonly Dictionary<string, ResourceDefinition> _definitions = new Dictionary<string, ResourceDefinition>();
        private readonly List<ResourceDefinition> _preloads = new List<ResourceDefinition>();

        public bool IsPreloadDone
        {
            get { return _preloads.Count == 0; }
        }

        public void AddResourceLoader(string name, IResourceLoader loader)
        {
            _loaders[name] = loader;
            StartPreloads();
        }

        public void AddResourceTypeHandler(string type, IResourceTypeHandler handler)
        {
            _typeHandlers[type] = handler;
            StartPreloads();
        }

        /// <summary>
        /// A name that is known already keeps its first definition, so reading a manifest again
        /// adds nothing.
        /// </summary>
        public void Load(IGraphSerializer element)
        {
            foreach (var node in element.GetChildNodes("resource"))
            {
                var name = node.GetAttribute("name", string.Empty);
                if (_definitions.ContainsKey(name))
                {
                    continue;
                }
                var definition = new ResourceDefinition
                {
                    name = name,
                    type = node.GetAttribute("type", string.Empty),
                    loader = node.GetAttribute("loader", string.Empty),
                    location = node.GetAttribute("location", string.Empty),
                    @base = node.GetAttribute("base", null),
                    isAssetBundle = node.GetAttribute("assetbundle", "false") == "true",
                    preload = node.GetAttribute("preload", "false") == "true",
                };
                _definitions.Add(name, definition);
                if (definition.preload)
                {
                    _preloads.Add(definition);
                }
            }
            StartPreloads();
        }

        public bool LoadResource(string name)
        {
            ResourceDefinition definition;
            IResourceLoader loader;
            IResourceTypeHandler handler;
            if (!_definitions.TryGetValue(name, out definition)
                || !_loaders.TryGetValue(definition.loader, out loader)
                || !_typeHandlers.TryGetValue(definition.type, out handler))
            {
                return false;
            }
            definition.typeHandler = new HandledNotice(this, handler);
            loader.LoadResource(definition);
            return true;
        }

        /// <summary>
        /// Starts the preloads that are not loading yet. Loading one can read a nested manifest
        /// and start others, so each is checked again right before it starts.
        /// </summary>
        private void StartPreloads()
        {
            foreach (var definition in _preloads.ToArray())
            {
                if (_preloads.Contains(definition) && definition.state == ResourceState.NotLoaded)
                {
                    LoadResource(definition.name);
                }
            }
        }

        private void Handled(ResourceDefinition definition)
        {
            _preloads.Remove(definition);
        }

        /// <summary>
        /// Runs the type handler and then tells the manager that the resource has been handled.
        /// </summary>
        private class HandledNotice : IResourceTypeHandler
        {
            private readonly ResourceManager _manager;
            private readonly IResourceTypeHandler _handler;

            public HandledNotice(ResourceManager manager, IResourceTypeHandler handler)
            {
                _manager = manager;
                _handler = handler;
            }

            public IEnumerator Handle(ResourceDefinition def, object data)
            {
                var steps = _handler.Handle(def, data);
                while (steps.MoveNext())
                {
                    yield return steps.Current;
                }
                _manager.Handled(def);
            }
        }
    }
}
