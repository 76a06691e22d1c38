using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;

/// <summary>
/// Ui component to show the arrow above the entity
/// </summary>
public class EntityHighlightArrow : MoveToGameObject {

	private GalsaNia.Core.Game.Entities.GameEntity _entity;
	private Vector3 _worldPosition;

	private EntityHighlightRenderComponent _renderComponent;

	/// <summary>
	/// Initializes the parent behaviour and disables the scaling
	/// </summary>
	public void Awake()
	{
		base.Awake();

		// Disables the parent's scaling; Scale still returns the camera zoom.
		_doScale = false;
	}

	/// <summary>
	/// Target entity above to place the arrow
	/// </summary>
	public GalsaNia.Core.Game.Entities.GameEntity Entity
	{
		get { return _entity; }
		set
		{
			_entity = value;
			RenewWorldPosition();
		}
	}

	/// <summary>
	/// RenderComponent providing more information about the arrow position above
	/// </summary>
	public EntityHighlightRenderComponent RenderComponent
	{
		get { return _renderComponent; }
		set { _renderComponent = value; }
	}

	protected override Vector3 GetWorldPosition()
	{
		// Static entities keep the position cached when Entity was set.
		if (IsMovingEntity)
		{
			RenewWorldPosition();
		}
		return _worldPosition;
	}

	protected override Vector2 GetScreenSpaceOffset()
	{
		// Manual offsets and the shared bounce offset are scaled by zoom.
		return new Vector2(ManualOffsetX * _camera.Zoom, (_renderComponent.YOffset + ManualOffsetY) * _camera.Zoom);
	}

	private void RenewWorldPosition()
	{
		// Requires the entity's renderer to be a MeshRenderModule.
		_worldPosition = (_entity.Renderer as MeshRenderModule).PrefabInstance.transform.position;
	}

	/// <summary>
	/// Specifies if the position will change
	/// </summary>
	public bool IsMovingEntity { get; set; }

	protected override float Scale
	{
		get { return _camera.Zoom; }
	}
}
