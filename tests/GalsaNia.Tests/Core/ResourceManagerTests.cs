/*
 * Loads resource manifests through a LoaderCollection into ResourceManager and checks that each
 * resource goes through the loader named by its loader attribute and then the handler for its
 * type. A test loader finishes either at once or only when Release is called, so a test can
 * control when a preload completes. The tests show that preloads wait until both the loader and
 * the type handler are registered, and that reloading the manifest does not handle anything again.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Resources;
using Xunit;

namespace GalsaNia.Tests.Core
{
    public class ResourceManagerTests
    {
        /// <summary>
        /// Has two resources sections. "ui" is preloaded, "hero_combat" is an asset bundle with
        /// base "hero", and "music" names a "cdn" loader that no test registers.
        /// </summary>
        private const string Manifest =
            "<manifest>" +
            "<resources>" +
            "<resource name=\"ui\" type=\"prefab\" loader=\"resources\" location=\"Prefabs/UI\" preload=\"true\"/>" +
            "<resource name=\"hero_combat\" type=\"prefab\" loader=\"resources\" location=\"Bundles/{0}/hero\" assetbundle=\"true\" base=\"hero\"/>" +
            "</resources>" +
            "<resources><resource name=\"music\" type=\"sound\" loader=\"cdn\" location=\"music.ogg\"/></resources>" +
            "</manifest>";

        /// <summary>
        /// Loads at once, as the game's Resources loader does; with Hold set, a load waits for
        /// Release, as the CDN loader's downloads do.
        /// </summary>
        private class TestLoader : IResourceLoader
        {
            public bool Hold;
            private readonly List<ResourceDefinition> _held = new List<ResourceDefinition>();

            public void LoadResource(ResourceDefinition def)
            {
                // Any state other than NotLoaded makes a second request do nothing.
                if (def.state != ResourceState.NotLoaded)
                {
                    return;
                }
                def.state = ResourceState.Loading;
                if (Hold)
                {
                    _held.Add(def);
                }
                else
                {
                    Finish(def);
                }
            }

            public void Release()
            {
                foreach (var def in _held)
                {
                    Finish(def);
                }
                _held.Clear();
            }

            /// <summary>
            /// Drains the handler's enumerator at once. Because the handler logs only after its
            /// first yield, stopping early would record nothing.
            /// </summary>
            private static void Finish(ResourceDefinition def)
            {
                def.state = ResourceState.Loaded;
                var steps = def.typeHandler.Handle(def, "data of " + def.location);
                while (steps.MoveNext())
                {
                }
            }
        }

        private class TestHandler : IResourceTypeHandler
        {
            public readonly List<string> Handled = new List<string>();

            public IEnumerator Handle(ResourceDefinition def, object data)
            {
                yield return null;
                Handled.Add(def.name + ": " + data + (def.isAssetBundle ? " (bundle of " + def.@base + ")" : string.Empty));
            }
        }

        private readonly ResourceManager _resources = new ResourceManager();
        private readonly TestLoader _loader = new TestLoader();
        private readonly TestHandler _prefabs = new TestHandler();
        private readonly LoaderCollection _manifestLoaders = new LoaderCollection();

        public ResourceManagerTests()
        {
            // The manifest's "resources" elements are handed to the resource manager.
            _manifestLoaders.AddLoader("resources", _resources);
        }

        private void LoadManifest()
        {
            _manifestLoaders.Load(new XmlGraphSerializerFactory().CreateSerializer("manifest", Manifest));
        }

        [Fact]
        public void A_manifests_resources_load_through_their_loader_and_type_handler()
        {
            _resources.AddResourceLoader("resources", _loader);
            _resources.AddResourceTypeHandler("prefab", _prefabs);

            LoadManifest();
            // The loader is not holding, so the preload of "ui" has finished by the time the
            // manifest load returns.
            Assert.True(_resources.IsPreloadDone);
            Assert.Equal(new[] { "ui: data of Prefabs/UI" }, _prefabs.Handled);

            Assert.True(_resources.LoadResource("hero_combat"));
            Assert.Equal("hero_combat: data of Bundles/{0}/hero (bundle of hero)", _prefabs.Handled[1]);
            // "music" fails because no "cdn" loader is registered, and "unknown" fails because the
            // manifest does not define it.
            Assert.False(_resources.LoadResource("music"));
            Assert.False(_resources.LoadResource("unknown"));

            LoadManifest();
            // Loading the manifest a second time handles nothing again, so the count stays at 2.
            Assert.Equal(2, _prefabs.Handled.Count);
        }

        [Fact]
        public void A_preload_starts_once_its_loader_and_handler_are_known_and_is_done_when_handled()
        {
            _loader.Hold = true;
            LoadManifest();
            _resources.AddResourceLoader("resources", _loader);
            // A loader without a "prefab" handler is not enough to finish the preload.
            Assert.False(_resources.IsPreloadDone);

            _resources.AddResourceTypeHandler("prefab", _prefabs);
            Assert.False(_resources.IsPreloadDone);
            // Both are registered now, but the held load has not finished, so nothing is handled
            // yet.
            Assert.Empty(_prefabs.Handled);

            _loader.Release();
            // Finishing the held load completes the handler and marks the preload as done.
            Assert.True(_resources.IsPreloadDone);
            Assert.Equal(new[] { "ui: data of Prefabs/UI" }, _prefabs.Handled);
        }
    }
}
