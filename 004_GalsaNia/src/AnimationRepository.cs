/*
 * Keeps animation providers keyed by name, maps requested animation names to asset bundles listed
 * in a graph definition, and asks the resource manager to load them. Load reads the bundle
 * mapping, and LoadAnimation resolves a name to a bundle or clip, starts its load and queues it if
 * the load is refused. Handle receives the loaded bundle or clips, derives the owning provider's
 * name and adds every clip to it. TimedUpdate retries queued loads on each tick and periodically
 * has all providers unload unused animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Animations;
using GalsaNia.Core.Application;
using GalsaNia.Core.Resources;
using UnityEngine;
using UnityEngine.Networking;

public class AnimationRepository : Definitions<string, AnimationResourceProvider>, IUpdatable, IResourceTypeHandler, IGraphLoader
{
    public class AnimationDef
    {
        public string Bundle;
        public string Name;
    }

    private List<AnimationDef> _animationDefs;
    /// <summary>
    /// Bundle name to the animation names requested from it; Handle removes a bundle's entry once
    /// that bundle arrives.
    /// </summary>
    private Dictionary<string, HashSet<string>> _requestedBundlesAndAnimations;
    private float _deltaTime;
    private IResourceManager _resources;
    /// <summary>
    /// Names whose LoadResource call returned false; TimedUpdate retries them until a load
    /// succeeds.
    /// </summary>
    private HashSet<string> _resourcesToLoad;

    public AnimationRepository(IResourceManager resources)
    {
        _resources = resources;
        _animationDefs = new List<AnimationDef>();
        _requestedBundlesAndAnimations = new Dictionary<string, HashSet<string>>();
        _resourcesToLoad = new HashSet<string>();
    }

    public IEnumerable<AnimationDef> AllDefinitions { get { return _animationDefs; } }

    /// <summary>
    /// Adds one definition per "animation" child with no duplicate check, so LoadAnimation's
    /// FirstOrDefault uses the first match; a missing attribute becomes an empty string.
    /// </summary>
    public void Load(IGraphSerializer element)
    {
        foreach (var animationElement in element.GetChildNodes("animation"))
        {
            _animationDefs.Add(
                new AnimationDef
                {
                    Name = animationElement.GetAttribute("name", String.Empty),
                    Bundle = animationElement.GetAttribute("bundle", String.Empty),
                });
        }
    }

    /// <summary>
    /// Repeated calls with the same name return the same registered provider; the first call
    /// creates and registers it.
    /// </summary>
    public IAnimationResourceProvider GetAnimationResourceProvider(string asset)
    {
        asset = GetAssetName(asset);
        if (Contains(asset))
            return GetEntry(asset);

        var provider = new AnimationResourceProvider(asset, this);
        AddDefinition(asset, provider);
        return provider;
    }

    public void LoadAnimation(string baseName, string name)
    {
        // For example baseName "hero" and name "run" give "hero_run"; an empty baseName gives just
        // "run".
        var resourceName = baseName + (!string.IsNullOrEmpty(baseName) ? "_" : String.Empty) + name;
        var animation = _animationDefs.FirstOrDefault(e => e.Name == resourceName);
        if (animation != null)
        {
            // A matching definition switches the load to its bundle, and the set records the
            // unprefixed name; with no match the composed name itself is loaded.
            resourceName = animation.Bundle;
            if (!_requestedBundlesAndAnimations.ContainsKey(animation.Bundle))
            {
                _requestedBundlesAndAnimations.Add(animation.Bundle, new HashSet<string>());
            }

            _requestedBundlesAndAnimations[animation.Bundle].Add(name);
        }

        var loaded = _resources.LoadResource(resourceName);
        if (!loaded)
        {
            _resourcesToLoad.Add(resourceName);
        }
    }

    private string GetAssetName(string name)
    {
        return name;
    }

    #region IResourceTypeHandler

    public IEnumerator Handle(ResourceDefinition def, object data)
    {
        var providerName = GetProviderNameByResourceDef(def);
        // The provider is created here if no earlier call registered one.
        var provider = (AnimationResourceProvider)GetAnimationResourceProvider(providerName);

        if (def.isAssetBundle)
        {
            var bundle = data as AssetBundle;
            if (bundle != null)
            {
                var clips = bundle.LoadAllAssets<AnimationClip>();
                foreach (var clip in clips)
                {
                    provider.AddAnimation(clip);
                }

                // Dropping the bundle's entry stops TimedUpdate from retrying it.
                _requestedBundlesAndAnimations.Remove(def.name);
            }
        }
        else
        {
            var receivedData = data as IEnumerable;
            if (receivedData != null)
            {
                foreach (AnimationClip animationClip in receivedData)
                {
                    provider.AddAnimation(animationClip);
                }
            }
            else
            {
                // Data that is neither a bundle nor an enumerable must be a single clip, or this
                // cast throws.
                var clip = (AnimationClip)data;
                provider.AddAnimation(clip);
            }
        }

        yield return null;
    }

    private string GetProviderNameByResourceDef(ResourceDefinition def)
    {
        if (def.isAssetBundle)
        {
            if (!string.IsNullOrEmpty(def.@base))
                return def.@base;
            else
            {
                // A bundle named "hero_anims" with no base maps to "hero"; the name must contain
                // an underscore.
                int underscoreIndex = def.name.LastIndexOf("_");
                return def.name.Substring(0, underscoreIndex);
            }
        }
        else
        {
            // Takes the text between the first and last slash, so "anims/hero/run" gives "hero"
            // and "a/b/c/d" gives "b/c".
            int slashIndex = def.location.IndexOf("/");
            int lastSlashIndex = def.location.LastIndexOf("/");
            return def.location.Substring(slashIndex + 1, lastSlashIndex - slashIndex - 1);
        }
    }
    #endregion

    #region IUpdatable
    public void SetUpdater(IUpdater updater)
    {
        updater.AddUpdatable(this);
    }

    public bool TimedUpdate(float dtime)
    {
        if (_resourcesToLoad.Count > 0)
        {
            foreach (var resource in _resourcesToLoad.ToArray())
            {
                // Single clips and names recorded as requested bundles are retried. Handle removes a bundle
                // from that map once it arrives, so a delivered bundle stops being retried here.
                if (_requestedBundlesAndAnimations.ContainsKey(resource) || !_animationDefs.Any(e => e.Bundle == resource))
                {
                    var loaded = _resources.LoadResource(resource);
                    if (loaded)
                    {
                        _resourcesToLoad.Remove(resource);
                    }
                }
            }
        }

        _deltaTime += dtime;
        // Time accumulates across ticks; once it passes 30 seconds every provider is swept and the
        // counter restarts at zero, dropping any excess.
        if (_deltaTime > 30f)
        {
            foreach (var provider in GetEntries())
            {
                provider.UnloadUnusedAnimations();
            }

            _deltaTime = 0f;
        }

        // Always returns true, so the updater receives the same result on every tick.
        return true;
    }

    #endregion
}
