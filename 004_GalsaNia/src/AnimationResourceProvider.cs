using System.Collections.Generic;
using System.Linq;
using GalsaNia.Animations;
using GalsaNia.Animations.Config;
using UnityEngine;

/// <summary>
/// The clips of one character (asset), filled by the AnimationRepository as bundles or single
/// clips arrive. A clip that is not there yet is requested from the repository, and the callers
/// waiting for it are answered when AddAnimation delivers it. Clips nobody asked for since the
/// last sweep are dropped by UnloadUnusedAnimations.
/// </summary>
public class AnimationResourceProvider : IAnimationResourceProvider
{
    private readonly string _asset;
    private readonly AnimationRepository _repository;
    private readonly Dictionary<string, AnimationClip> _clips;
    private readonly Dictionary<string, List<AnimationLoadedCallback>> _pending;
    private readonly HashSet<string> _used;

    public AnimationResourceProvider(string asset, AnimationRepository repository)
    {
        _asset = asset;
        _repository = repository;
        _clips = new Dictionary<string, AnimationClip>();
        _pending = new Dictionary<string, List<AnimationLoadedCallback>>();
        _used = new HashSet<string>();
    }

    public bool HasAnimation(AutoAnimationAnimConfig animation)
    {
        return FindClipName(animation.Name) != null;
    }

    public AnimationClip GetAnimation(AutoAnimationAnimConfig animation)
    {
        string name = FindClipName(animation.Name);
        if (name == null)
            return null;

        _used.Add(name);
        return _clips[name];
    }

    /// <summary>
    /// Answers at once when the clip is there. Otherwise the callback waits for the clip and the
    /// repository is asked to load it; only the first waiting caller starts the load.
    /// </summary>
    public void LoadAnimationAsync(AutoAnimationAnimConfig animation, AnimationLoadedCallback onComplete)
    {
        AnimationClip clip = GetAnimation(animation);
        if (clip != null)
        {
            onComplete(clip);
            return;
        }

        List<AnimationLoadedCallback> callbacks;
        if (!_pending.TryGetValue(animation.Name, out callbacks))
        {
            callbacks = new List<AnimationLoadedCallback>();
            _pending.Add(animation.Name, callbacks);
            callbacks.Add(onComplete);
            _repository.LoadAnimation(_asset, animation.Name);
        }
        else
        {
            callbacks.Add(onComplete);
        }
    }

    /// <summary>
    /// Stores the clip under its name, replacing an older one, and answers everyone waiting for it.
    /// </summary>
    public void AddAnimation(AnimationClip clip)
    {
        if (clip == null)
            return;

        _clips[clip.name] = clip;

        string shortName = ShortName(clip.name);
        foreach (string key in new[] { clip.name, shortName }.Distinct())
        {
            List<AnimationLoadedCallback> callbacks;
            if (_pending.TryGetValue(key, out callbacks))
            {
                _pending.Remove(key);
                _used.Add(clip.name);
                foreach (AnimationLoadedCallback callback in callbacks)
                {
                    callback(clip);
                }
            }
        }
    }

    /// <summary>
    /// Drops every clip that was neither handed out nor delivered to a waiting caller since the
    /// previous sweep, then starts a new sweep period.
    /// </summary>
    public void UnloadUnusedAnimations()
    {
        foreach (string name in _clips.Keys.ToList())
        {
            if (!_used.Contains(name))
            {
                _clips.Remove(name);
            }
        }

        _used.Clear();
    }

    /// <summary>
    /// Clips are named either plainly ("run") or with the asset in front ("hero_run"), as the
    /// repository's load key is built.
    /// </summary>
    private string FindClipName(string animationName)
    {
        if (string.IsNullOrEmpty(animationName))
            return null;

        if (_clips.ContainsKey(animationName))
            return animationName;

        string prefixed = _asset + "_" + animationName;
        if (_clips.ContainsKey(prefixed))
            return prefixed;

        return null;
    }

    private string ShortName(string clipName)
    {
        string prefix = _asset + "_";
        return clipName.StartsWith(prefix) ? clipName.Substring(prefix.Length) : clipName;
    }
}
