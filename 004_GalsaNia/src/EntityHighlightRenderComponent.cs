using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;

/// <summary>
/// Ui component holding all arrow above the entities
/// </summary>
public class EntityHighlightRenderComponent : MonoBehaviour {

	/// <summary>
	/// Offset starts at 0 with velocity -90 and acceleration 180: it dips to -22.5 after 0.5 s and
	/// returns to 0 after 1 s.
	/// </summary>
	private const float YStartVelocity = -90f;
	private const float YStartOffset = 0f;
	private const float YAceleration = 180f;

	/// <summary>
	/// Prefab of a green arrow above the entity
	/// </summary>
	public GameObject ArrowPrefab;
	/// <summary>
	/// Prefab of a yellow arrow above the entity
	/// </summary>
	public GameObject YellowArrowPrefab;
	/// <summary>
	/// Prefab of a red arrow above the entity
	/// </summary>
	public GameObject RedArrowPrefab;

	/// <summary>
	/// Camera
	/// </summary>
	public Camera GameCam;
	/// <summary>
	/// Ui camera
	/// </summary>
	public Camera UICam;
	/// <summary>
	/// Ui root transform
	/// </summary>
	public RectTransform UIRoot;

	private float _yOffset;

	public bool ShowRedArrows = true;
	public bool ShowYellowArrows = true;
	
	private float _yVelocity = YStartVelocity;
	private MessageSubscriptionToken _showMessageToken;

	/// <summary>
	/// initializes the render component and subscribes to reacts to the inventory message
	/// </summary>
	public void Awake()
	{
		var bus = ServiceLocator.Instance.GetService<IMessageBus>();
		_showMessageToken = bus.Subscribe<ShowEntityHighlightArrowsMessage>(OnShowMessage);
	}

	/// <summary>
	/// removes the arrows message subscription when the component is destroyed
	/// </summary>
	public void OnDestroy()
	{
		_showMessageToken.Dispose();
	}

	private void OnShowMessage(ShowEntityHighlightArrowsMessage m)
	{
		// destroy old arrows first
		foreach (Transform child in transform.OfType<Transform>().ToArray())
		{
			// Detached at once so the new arrows are the only children; Destroy itself is deferred
			// to the end of the frame.
			Destroy(child.gameObject);
			child.SetParent(null);
		}

		// Green arrows depend only on the prefab and list; yellow and red also need their flags.
		if (ArrowPrefab != null && m.GoodEntities != null)
		{
			ShowArrow(m.GoodEntities, ArrowPrefab, "hasSpace", m.Offset, m.MovingEntities);
		}
		if (ShowYellowArrows && YellowArrowPrefab != null && m.MedEntities != null)
		{
			ShowArrow(m.MedEntities, YellowArrowPrefab, "hasNoSpace", m.Offset, m.MovingEntities);
		}
		if (ShowRedArrows && RedArrowPrefab != null && m.BadEntities != null)
		{
			ShowArrow(m.BadEntities, RedArrowPrefab, "notPossible", m.Offset, m.MovingEntities);
		}
	}

	private void ShowArrow(System.Collections.Generic.IEnumerable<GameEntity> entities, GameObject prefab, string name, Vector3 offset, bool isMovingEntity = false)
	{
		foreach (var entity in entities)
		{
			var newObj = Instantiate(prefab);
			newObj.name = name;
			var component = newObj.GetComponent<EntityHighlightArrow>();
			component.RootCanvasRect = UIRoot;
			component.RenderComponent = this;
			component.ManualOffsetX = (int)offset.x;
			component.ManualOffsetY = (int)offset.y;
			component.IsMovingEntity = isMovingEntity;
			// Entity is set last because its setter reads the renderer position.
			component.Entity = entity;
			// worldPositionStays false keeps the prefab's local layout under this canvas.
			newObj.transform.SetParent(transform, false);
		}
	}

	/// <summary>
	/// Returns the arrow offset.
	/// </summary>
	public float YOffset
	{
		get { return _yOffset; }
	}

	/// <summary>
	/// Updates the bounce animation of the arrow
	/// </summary>
	public void Update()
	{
		// Half-step updates around the velocity change keep the bounce independent of frame rate.
		_yOffset += _yVelocity * Time.deltaTime / 2f;
		_yVelocity += YAceleration * Time.deltaTime;
		_yOffset += _yVelocity * Time.deltaTime / 2f;
		// Once the offset turns positive the bounce restarts from the top.
		if (System.Math.Sign(_yOffset) == System.Math.Sign(YAceleration))
		{
			ResetAnimation();
		}
	}

	private void ResetAnimation()
	{
		_yOffset = YStartOffset;
		_yVelocity = YStartVelocity;
	}

}
