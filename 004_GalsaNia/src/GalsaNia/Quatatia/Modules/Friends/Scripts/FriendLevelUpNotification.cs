/*
 * Overlay notification for a friend level-up that sets its content text and plays a firework
 * sequence. On LateInit it first fills _effects with nine configs, each with a random colour from
 * a fixed palette and a random position. It then starts a coroutine that spawns one copy of the
 * Firework prefab per config, 0.4 seconds apart. FriendLevelUpNotificationData supplies the text
 * and always reports ShowOverlay as its window mode.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using UnityEngine;
using UnityEngine.UI;


namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	public class FriendLevelUpNotification : AbstractNotification<FriendLevelUpNotificationData>
	{
	    public Text Content;
        public GameObject Firework;

        /// <summary>
        /// Filled by PrepareFirework and read by StartFirework, so it is null until LateInit has
        /// run.
        /// </summary>
        private EffectConfig[] _effects 
        {
            get; set;
        }

	    /// <summary>
	    /// Only Content is taken from the data; Title is not read here.
	    /// </summary>
	    protected override void ProcessData(FriendLevelUpNotificationData data)
	    {
           
            this.Content.text = data.Content;
        }

	    /// <summary>
	    /// PrepareFirework must run before the coroutine starts, because StartFirework enumerates
	    /// _effects.
	    /// </summary>
	    protected override void LateInit()
	    {
            base.LateInit();
            PrepareFirework();
            StartCoroutine(StartFirework());
        }

        protected void PrepareFirework()
        {
            // Five fixed palette colours as 8-bit RGBA, all fully opaque.
            var colors = new[] { new Color32(255, 237, 133, 255), new Color32(152, 131, 168, 255), new Color32(250, 208, 160, 255), new Color32(222, 140, 143, 255), new Color32(176, 215, 232, 255) };
            // Offsets on each axis lie between 200 and 600 units from the centre, so no firework
            // lands near the middle.
            var minPos = 200;
            var maxPos = 600;
            // The nine entries have a fixed sign pattern for x and y, in order: (-,-), (+,+),
            // (-,+), (+,-), (+,+), (-,+), (-,-), (+,+), (-,+). Only the fourth has positive x with
            // negative y.
            _effects = new[]
            {
                new EffectConfig
                {
                    // Each colour index and each coordinate is drawn independently with the
                    // integer overload of UnityEngine.Random.Range.
                    EffectColor = colors[UnityEngine.Random.Range(0, colors.Length-1)],
                    Position = new Vector2(UnityEngine.Random.Range(-maxPos, -minPos), UnityEngine.Random.Range(-maxPos, -minPos))
                },
                new EffectConfig
                {
                    EffectColor = colors[UnityEngine.Random.Range(0, colors.Length-1)],
                    Position = new Vector2(UnityEngine.Random.Range(minPos, maxPos), UnityEngine.Random.Range(minPos, maxPos))
                },
                new EffectConfig
                {
                    EffectColor = colors[UnityEngine.Random.Range(0, colors.Length-1)],
                    Position = new Vector2(UnityEngine.Random.Range(-maxPos, -minPos), UnityEngine.Random.Range(minPos, maxPos))
                },
                new EffectConfig
                {
                    EffectColor = colors[UnityEngine.Random.Range(0, colors.Length-1)],
                    Position = new Vector2(UnityEngine.Random.Range(minPos, maxPos), UnityEngine.Random.Range(-maxPos, -minPos))
                },
                new EffectConfig
                {
                    EffectColor = colors[UnityEngine.Random.Range(0, colors.Length-1)],
                    Position = new Vector2(UnityEngine.Random.Range(minPos, maxPos), UnityEngine.Random.Range(minPos, maxPos))
                },
                new EffectConfig
                {
                    EffectColor = colors[UnityEngine.Random.Range(0, colors.Length-1)],
                    Position = new Vector2(UnityEngine.Random.Range(-maxPos, -minPos), UnityEngine.Random.Range(minPos, maxPos))
                },
                 new EffectConfig
                {
                    EffectColor = colors[UnityEngine.Random.Range(0, colors.Length-1)],
                    Position = new Vector2(UnityEngine.Random.Range(-maxPos, -minPos), UnityEngine.Random.Range(-maxPos, -minPos))
                },
                new EffectConfig
                {
                    EffectColor = colors[UnityEngine.Random.Range(0, colors.Length-1)],
                    Position = new Vector2(UnityEngine.Random.Range(minPos, maxPos), UnityEngine.Random.Range(minPos, maxPos))
                },
                new EffectConfig
                {
                    EffectColor = colors[UnityEngine.Random.Range(0, colors.Length-1)],
                    Position = new Vector2(UnityEngine.Random.Range(-maxPos, -minPos), UnityEngine.Random.Range(minPos, maxPos))
                }
            };
        }

        /// <summary>
        /// If the object is deactivated or destroyed during the sequence, Unity stops this
        /// coroutine and the remaining fireworks are not spawned.
        /// </summary>
        IEnumerator StartFirework()
        {
            foreach (var effect in _effects)
            {
                // The wait comes before each spawn, so the first firework appears 0.4 s after the
                // start and the ninth at 3.6 s.
                yield return new WaitForSeconds(0.4f);
                ShowFirework(effect);
               
            }
        }

        void ShowFirework(EffectConfig c)
        {
            var effect = GameObject.Instantiate(Firework);
            // Position.Value needs a set position, and all nine configs built above set one.
            effect.transform.position = new Vector3(c.Position.Value.x,c.Position.Value.y,0);
            // With worldPositionStays false, the values written just before are kept as local
            // coordinates, so they act as an offset from this notification's transform.
            effect.transform.SetParent(this.transform,false);
        }
    }

    /// <summary>
    /// Priority and PopupFlags are settable, while WindowMode is fixed to ShowOverlay.
    /// </summary>
    public class FriendLevelUpNotificationData : INotificationData
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public PopupPriority Priority
        {
            get; set;
        }
        public WindowMode WindowMode
        {
            get { return WindowMode.ShowOverlay; }
        }
        public PopupFlag PopupFlags { get; set; }
    }
}
