/*
 * Places a UI marker for a game entity on the minimap and can pulse its icon. Callers can check
 * PositionDirty against the cached LastPosition, call MoveTo with a local target, then
 * UpdatePosition to cache the entity's current cell. While Animated is set, Update starts a
 * scale-up tween that chains to a scale-down and then a reset, so the pulse repeats until Animated
 * is cleared.
 */
using GalsaNia.Core.Game.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Minimap.Scripts
{
	public class MiniMapMarker : MonoBehaviour
	{
		private GameEntity _markedEntity;

		public Image Icon;
		public bool Animated = false;
		private bool _animationPlaying = false;
		public Vector3 AnimScale = new Vector3 ( 2.0f, 2.0f, 1.0f );
		public float AnimTime = 0.5f;
		public LeanTweenType AnimationEase = LeanTweenType.linear;
		public bool AnimatedMovement = true;

		public GameEntity MarkedEntity
		{
			get { return _markedEntity; }
			set { _markedEntity = value; }
		}

		public GalsaNia.Core.Game.Cell LastPosition { get; private set; }

		public Vector2 Offset { get; set; }

		public void UpdatePosition ( )
		{
			if ( _markedEntity != null )
			{
				LastPosition = _markedEntity.Spatial.Cell;
			}
			else
			{
				LastPosition = null;
			}
		}

		public bool PositionDirty ( )
		{
			if ( _markedEntity != null && _markedEntity.Spatial != null )
			{
				// Compares against the cell cached by UpdatePosition; an entity without a Spatial
				// never reports dirty.
				return _markedEntity.Spatial.Cell != LastPosition;
			}
			return false;
		}

		public void MoveTo ( Vector3 target )
		{
			// Offset shifts only x and y; z is kept as given.
			target = new Vector3 ( target.x + Offset.x, target.y + Offset.y, target.z );
			if ( AnimatedMovement )
			{
				// Tweens over a fixed 0.2 seconds, independent of AnimTime.
				LeanTween.moveLocal ( this.gameObject, target, 0.2f );
			}
			else
			{
				GetComponent<RectTransform> ( ).localPosition = target;
			}
		}

		public void OnDestroy ( )
		{
			_markedEntity = null;
			LastPosition = null;
		}

		private void Update ( )
		{
			// The flag stops a new pulse from starting every frame while one is still running.
			if ( Animated && !_animationPlaying )
			{
				ScaleUpAnim ( );
			}
		}

		public void ConfigureAnimation ( Vector3 scale, float animTime, LeanTweenType easeType )
		{
			AnimScale = scale;
			AnimTime = animTime;
			AnimationEase = easeType;
		}

		public void ScaleUpAnim ( )
		{
			_animationPlaying = true;
			// Each half of the pulse takes AnimTime / 2, so the default 0.5 gives 0.25 seconds up
			// and 0.25 down.
			LeanTween.scale ( Icon.rectTransform, AnimScale, AnimTime / 2 ).setEase ( AnimationEase ).onComplete += ScaleDownAnim;
		}

		private void ScaleDownAnim ( )
		{
			LeanTween.scale ( Icon.rectTransform, new Vector3 ( 1.0f, 1.0f, 1.0f ), AnimTime / 2 ).setEase ( AnimationEase ).onComplete += AnimComplete;
		}

		private void AnimComplete ( )
		{
			// Forces the scale back to one before the flag lets the next pulse start.
			Icon.rectTransform.localScale = Vector3.one;
			_animationPlaying = false;
		}
	}
}
