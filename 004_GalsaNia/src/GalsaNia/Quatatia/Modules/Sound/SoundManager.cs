/*
 * Queues requests to play named sounds on audio sources and runs them in its timed update once
 * each clip is in the SoundRepository. A clip that is not yet in the repository is asked for
 * through the resource manager, and each request expires after a deadline. It also reads and
 * writes the master and SFX volumes as exposed float parameters on one AudioMixer. SetMasterMixer
 * must be called before the volume properties do anything, and SetUpdater must be called before
 * queued requests are played.
 */
namespace GalsaNia.Quatatia.Modules.Sound {
	using Core.Application;
	using Core.Messages;
	using Core.Resources;
	using GalsaNia.Core.Service;
	using GalsaNia.Core.Utils;
	using Scripts;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.Audio;

	public class SoundManager: IUpdatable, ISoundManager {
		readonly SoundRepository _soundRepository;
		readonly IResourceManager _resourceManager;
		/// <summary>
		/// Pending requests in arrival order. TimedUpdate only ever looks at the front one.
		/// </summary>
		readonly Queue<PlayRequest> _playQueue;
		/// <summary>
		/// Names already handed to the resource manager, so each missing sound is loaded at most
		/// once for the life of this manager.
		/// </summary>
		readonly HashSet<string> _requestedSounds;
		/// <summary>
		/// Pool used when a caller passes no source. PlaySound takes from it, and StopSound
		/// searches it.
		/// </summary>
		List<IAudioSource> _defaultSources = new List<IAudioSource>();
		AudioMixer _masterMixer;

		public class PlayRequest {
			public float MaxTime;
			public string Name;
			public IAudioSource Source;
			public bool IgnoreAlreadyPlaying;
		}

		public SoundManager(SoundRepository soundRepository, IResourceManager resourceManager) {
			_soundRepository = soundRepository;
			_resourceManager = resourceManager;
			_playQueue = new Queue<PlayRequest>();
			_requestedSounds = new HashSet<string>();
		}

		public void RegisterDefaultAudioSource(IAudioSource source)
		{
			_defaultSources.Add(source);
		}

		public void SetMasterMixer(AudioMixer mixer)
		{
			_masterMixer = mixer;
		}

		public float MasterVolume
		{
			get {
				// Without a mixer the getter logs and returns 0 instead of reading a parameter.
				if (_masterMixer == null) {
					Logger.Log("Cannot get master volume: Master mix not set!", LogLevel.WARNING);
					return 0;
				}

				float volume;
				_masterMixer.GetFloat("MasterVolume", out volume);

				return volume;
			}
			set {
				if (_masterMixer == null)
				{
					Logger.Log("Cannot set master volume: Master mix not set!", LogLevel.WARNING);
					return;
				}

				_masterMixer.SetFloat("MasterVolume", value);
			}
		}

		public float SFXVolume
		{
			get {
				if (_masterMixer == null) {
					Logger.Log("Cannot get sfx volume: SFX mixer not set!", LogLevel.WARNING);
					return 0;
				}

				float volume;
				_masterMixer.GetFloat("SFXVolume", out volume);

				return volume;
			}
			set {
				if (_masterMixer == null)
				{
					Logger.Log("Cannot set sfx volume: SFX mixer not set!", LogLevel.WARNING);
					return;
				}

				_masterMixer.SetFloat("SFXVolume", value);
			}		
		}

		public void StopSound(string name, IAudioSource source = null)
		{
			if (name == null)
			{
				return;
			}

			// With no source given, every default source that is playing this clip is stopped, not
			// just the first.
			if (source == null)
			{
				foreach (var audioSource in _defaultSources)
				{
					// Matches by the clip's own name as stored in the repository, so
					// GetEntry(name) must succeed for the name given.
					if (audioSource.SFXName == _soundRepository.GetEntry(name).name)
					{
						audioSource.StopSound();
					}
				}
			}
			else
			{
				if (source.SFXName == _soundRepository.GetEntry(name).name)
				{
					source.StopSound();
				}
			}
		}


		public void PlaySound(string name, IAudioSource source = null, bool ignoreAlreadyPlaying = false) {
			if (name == null)
			{
				return;
			}

			if (source == null)
			{
				// Picks the first default source that is neither reserved nor playing. If none is
				// free, source stays null and the request is dropped without a message.
				source = _defaultSources.FirstOrDefault((e) => {
					return !e.Reserved && !e.IsPlaying;
				});
			}

			if (source != null)
			{
				// Marks the source reserved so a following default lookup skips it even before it
				// starts playing.
				source.Reserved = true;
				// Default wait is half a second. For example, at Time.time 10 the request expires
				// once time passes 10.5.
				PlaySound(name, 0.5f, source, ignoreAlreadyPlaying);
			}
		}

		public void PlaySound(string name, float maxDelay, IAudioSource source, bool ignoreAlreadyPlaying) {
			// A negative delay would produce a deadline already in the past.
			if (maxDelay < 0) throw new ArgumentOutOfRangeException("maxDelay");
			// Starts loading before queuing, so the clip can arrive while the request waits.
			ConditionallyAddRequest(name);

			_playQueue.Enqueue(new PlayRequest {
				MaxTime = Time.time + maxDelay,
				Name = name,
				Source = source,
				IgnoreAlreadyPlaying = ignoreAlreadyPlaying
			});
		}

		/// <summary>
		/// Loads only when the name is neither already requested nor already in the repository.
		/// </summary>
		void ConditionallyAddRequest(string name) {
			if (_requestedSounds.Contains(name)) {
				return;
			}

			if (_soundRepository.Contains(name)) {
				return;
			}

			_resourceManager.LoadResource(name);
			_requestedSounds.Add(name);
		}


		public void SetUpdater(IUpdater updater) {
			updater.AddUpdatable(this);
		}

		/// <summary>
		/// Every path returns true. An early return leaves the front request in place to be tried
		/// again next update.
		/// </summary>
		public bool TimedUpdate(float dtime)
		{
			//verfallene requests rausnehmen:
			while (_playQueue.Count > 0 && _playQueue.Peek().MaxTime < Time.time) {
				// Drops expired requests from the front only. A request behind an unexpired one
				// waits until it reaches the front.
				_playQueue.Dequeue();
			}

			while (_playQueue.Count > 0) {
				var request = _playQueue.Peek();

				// A clip still loading blocks the whole queue until it arrives or its deadline
				// passes.
				if (!_soundRepository.Contains(request.Name)) {
					Logger.Log("[Sound] Audioclip not found - \"" + request.Name + '"', LogLevel.WARNING);
					return true;
				}

				IAudioSource source = request.Source;

				if (source == null)
				{
					Logger.Log("[Sound] Audiosource not found", LogLevel.WARNING);
					return true;
				}

				// A busy source blocks the queue unless the request allows playing over it.
				if (request.Source.IsPlaying && !request.IgnoreAlreadyPlaying)
				{
					Logger.Log("[Sound] Source is already playing", LogLevel.WARNING);
					return true;
				}

				// The request is removed only once it can play, and the loop continues with the
				// next one.
				_playQueue.Dequeue();
				source.PlaySound(_soundRepository.GetEntry(request.Name));
			}

			return true;
		}


	}
}
