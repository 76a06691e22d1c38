/*
 * Draws flat square overlays for valid and invalid cells, plus four move arrows, in response to
 * messages on the message bus. Awake builds one shared one-unit square mesh, then the arrows, then
 * a pool of inactive overlay objects, and subscribes the three handlers. Each show message first
 * returns every active object of its kind to the unused list, then takes objects from the front of
 * that list, creating more when it runs short. Arrows are placed around the bounding box of the
 * given cells, and Update moves them in and out while they are shown. In the editor it also adds a
 * StaticInvalidCellsEditorComponent that points back at this component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using UnityEngine;

public class CellOverlayRenderComponent : MonoBehaviour
{
	/// <summary>
	/// Number of objects pre-built for each kind, so 50 valid and 50 invalid overlays exist after
	/// Awake.
	/// </summary>
	private const int PRE_CREATED_UNUSED_CELLS = 50;
	/// <summary>
	/// Height added to the mesh vertices and again to each cell position, so the overlay sits just
	/// above the surface.
	/// </summary>
	private const float CELL_YOFFSET = 0.01f;
	
	public Material InvalidCellMaterial;
	public Material ValidCellMaterial;
	public Material ArrowNe;
	public Material ArrowSe;
	public Material ArrowSw;
	public Material ArrowNw;
	
	private Mesh _oneSquareMesh;

	/// <summary>
	/// Pool for each kind: unused objects are inactive and used ones are active, and an object is
	/// in only one of its two lists at a time.
	/// </summary>
	private List<GameObject> _unusedInvalidCells;
	private List<GameObject> _unusedValidCells;
	private List<GameObject> _usedInvalidCells;
	private List<GameObject> _usedValidCells;
	

	/// <summary>
	/// The index order is PosX, PosY, NegX, NegY, and it matches the bit positions of the Direction
	/// mask in ShowMoveArrows.
	/// </summary>
	private GameObject[] _arrows;
	//Arrows
	private const double ArrowPeriod = 0.25;
	/// <summary>
	/// Peak sideways travel of an arrow per unit of arrow scale.
	/// </summary>
	private const float ArrowMagnitude = 0.2f;
	
	private bool _showArrows;
	/// <summary>
	/// Rest positions computed by ShowMoveArrows; Update adds the bob offset to these and never
	/// changes them.
	/// </summary>
	private Vector3 _negX0;
	private Vector3 _posX0;
	private Vector3 _negY0;
	private Vector3 _posY0;

	private const float MaxArrowScale = 3;

	/// <summary>
	/// The smaller side of the cells' bounding box, capped at MaxArrowScale, so it ranges from 1 to
	/// 3.
	/// </summary>
	private float _arrowScale;

	public void Awake()
	{
		_unusedInvalidCells=new List<GameObject>();
		_usedInvalidCells=new List<GameObject>();
		_unusedValidCells=new List<GameObject>();
		_usedValidCells=new List<GameObject>();

		// The mesh must exist first, because the arrows and the pooled cells all reference
		// _oneSquareMesh.
		CreateSquareMesh();
		CreateArrows();

		// Despite its name, this creates both valid and invalid cells, one of each per count.
		CreateUnusedValidCells(PRE_CREATED_UNUSED_CELLS);

		ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<ShowInvalidCellsMessage>(OnShowInvalidCells);
		ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<ShowValidCellsMessage>(OnShowValidCells);
		ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<ShowMoveArrowsMessage>(OnShowMoveArrows);

		if (Application.isEditor)
		{
			var editorComponent = gameObject.gameObject.AddComponent<StaticInvalidCellsEditorComponent>();
			editorComponent.CellOverlayRenderer = this;
		}


	}

	private void CreateUnusedValidCells(int count)
	{
		for(int i=0;i<count;i++)
		{
			AddNewUnusedValidCell();
			AddNewUnusedInvalidCell();
		}
	}

	public void Update()
	{

		if (!_showArrows)
			return;

		// Offset = k * scale * 0.2 * |sin(t / 0.25)|, where k is 5 at scale 1 and 1 otherwise. At
		// scale 1 it peaks at 1.0 unit and at scale 2 at 0.4 units, with a period of about 0.79 s.
		var offset = (float)((Math.Abs(_arrowScale - 1) <= float.Epsilon ? 5 : 1) * _arrowScale * ArrowMagnitude * Math.Abs(Math.Sin(Time.time / ArrowPeriod)));
		ArrowNegX.transform.localPosition = _negX0 + Vector3.left * offset;
		ArrowPosX.transform.localPosition = _posX0 + Vector3.right * offset;

		// Grid Y maps to the negative z axis, so the Y arrows move along forward and back.
		ArrowNegY.transform.localPosition = _negY0 + Vector3.forward * offset;
		ArrowPosY.transform.localPosition = _posY0 + Vector3.back * offset;
		
	}

	private void OnShowMoveArrows(ShowMoveArrowsMessage msg)
	{
		// Hiding first means a message with no cells simply clears the arrows.
		HideMoveArrows();
		if (msg.Cells.Any())
			ShowMoveArrows(msg.Cells, msg.Directions);
	}

	private void ShowMoveArrows(IEnumerable<Cell> cells, ShowMoveArrowsMessage.Direction directions)
	{
		_showArrows = true;
		var maxX = int.MinValue;
		var minX = int.MaxValue;
		var maxY = int.MinValue;
		var minY = int.MaxValue;

		foreach (var cell in cells)
		{
			maxX = Math.Max(cell.X, maxX);
			maxY = Math.Max(cell.Y, maxY);
			minX = Math.Min(cell.X, minX);
			minY = Math.Min(cell.Y, minY);
		}

		// Example: cells with X from 2 to 4 and Y equal to 5 give a width of 3 and a height of 1,
		// so the scale is 1.
		_arrowScale = Math.Min(MaxArrowScale, Math.Min(maxX + 1 - minX, maxY + 1 - minY));


		var i = 1;
		for (var index = 0; index < _arrows.Length; index++)
		{
			// Bit n of directions enables arrow n. For example, directions 5 (bits 0 and 2) turns
			// on PosX and NegX only.
			_arrows[index].SetActive(((int)directions & (i << index)) != 0);
			_arrows[index].transform.localScale = new Vector3(_arrowScale, _arrowScale, _arrowScale);
		}

		//Cells and center of all Cells
		var x = (_arrowScale - 1) / 2f;
		_negX0 = new Vector3(minX - 1 - 2 * x, 0, -(maxY + minY) / 2f + x);
		_posX0 = new Vector3(maxX + 1, 0, -(maxY + minY) / 2f + x);

		_negY0 = new Vector3((maxX + minX) / 2f - x, 0, -minY + 1 + 2 * x);
		_posY0 = new Vector3((maxX + minX) / 2f - x, 0, -maxY - 1);
	}

	private void HideMoveArrows()
	{
		_showArrows = false;
		// Turns off all four arrows whatever the last mask was; Update stops moving them once
		// _showArrows is false.
		foreach (var arrow in _arrows)
			arrow.SetActive(false);


	}

	private GameObject ArrowPosX
	{
		get
		{
			return _arrows[0];
		}
	}
	private GameObject ArrowPosY
	{
		get
		{
			return _arrows[1];
		}
	}
	private GameObject ArrowNegX
	{
		get
		{
			return _arrows[2];
		}
	}
	private GameObject ArrowNegY
	{
		get
		{
			return _arrows[3];
		}
	}

	private void CreateArrows()
	{
		_arrows = new GameObject[4];

		_arrows[0]= CreateAndAttachMoveArrow("ArrowXPos",ArrowNw, _oneSquareMesh, new Vector2(1f, 0));
		_arrows[1]= CreateAndAttachMoveArrow("ArrowYPos",ArrowSe, _oneSquareMesh, new Vector2(0, 1f));
		_arrows[2]= CreateAndAttachMoveArrow("ArrowXNeg",ArrowSw, _oneSquareMesh, new Vector2(-1f, 0));
		_arrows[3] = CreateAndAttachMoveArrow("ArrowYNeg",ArrowNe, _oneSquareMesh, new Vector2(0, -1f));

	}


	private void CreateSquareMesh()
	{
		// One cell-sized square that covers x 0..1 and z 0..-1, so placing it at (X, h, -Y) fills
		// cell X,Y.
		_oneSquareMesh = new Mesh
		{
			vertices = new[]
			{
				new Vector3(0, CELL_YOFFSET, 0),
				new Vector3(1, CELL_YOFFSET, 0),
				new Vector3(1, CELL_YOFFSET, -1),
				new Vector3(0, CELL_YOFFSET, -1)
			},
			triangles = new[] { 0, 1, 2, 0, 2, 3 },
			uv = new[]
			{
				new Vector2(1, 1),
				new Vector2(0, 1),
				new Vector2(0, 0),
				new Vector2(1, 0)
			}
		};

		_oneSquareMesh.RecalculateNormals();
	}

	private GameObject CreateAndAttachInactiveGameObject(string gameObjectName, Material material, Mesh mesh)
	{
		var gameObject = new GameObject(gameObjectName);
		
		var mshRenderer = gameObject.AddComponent<MeshRenderer>();
		var mshFilter = gameObject.AddComponent<MeshFilter>();

		mshRenderer.material = material;
		mshFilter.mesh = mesh;
		
		// Parented with a zero local position, so every later placement is relative to this
		// component's transform.
		gameObject.transform.parent = transform;
		gameObject.transform.localPosition = Vector3.zero;
		// Starts inactive; it becomes visible only when taken from a pool or enabled by the arrow
		// mask.
		gameObject.SetActive(false);

		return gameObject;
	}

	private GameObject CreateAndAttachMoveArrow(string gameObjectName, Material material, Mesh mesh, Vector2 MoveDirection)
	{
		var gameObject = CreateAndAttachInactiveGameObject(gameObjectName, material, mesh);
		// Adds a collider, and MoveArrow receives the grid-direction vector for this arrow.
		gameObject.AddComponent<BoxCollider>();

		var moveArrow = gameObject.AddComponent<MoveArrow>();
		moveArrow.Direction = MoveDirection;

		return gameObject;
	}

	private void OnShowValidCells(ShowValidCellsMessage msg)
	{
		ClearValidCells();

		// Materialised once, so the count and the placement loop use the same items.
		var cells = msg.Cells.ToList();
		if (cells.Count > 0)
			ShowValidCells(cells, cells.Count);
	}

	private void OnShowInvalidCells(ShowInvalidCellsMessage msg)
	{
		ClearInvalidCells();

		var cells = msg.Cells.ToList();
		if (cells.Count > 0)
			ShowInvalidCells(cells, cells.Count);
	}

	private void ShowValidCells(IEnumerable<Cell> cells, int cellCount)
	{
		// Grows the unused pool until the loop below cannot run out. The pool never shrinks.
		while (_unusedValidCells.Count < cellCount)
		{
			 AddNewUnusedValidCell();
		}

		foreach (var cell in cells)
		{
			// Takes the object from the front of the unused list and moves it to the used list.
			var gObject = _unusedValidCells[0];
			_unusedValidCells.RemoveAt(0);
			_usedValidCells.Add(gObject);
			gObject.SetActive(true);
			// One cell corresponds to two units of distance
			// but if the cell is higher (cell.Z>0) then the position between two cells is higher
			// to get this Position (the middle via Z) you have to devide it by two 
			gObject.transform.localPosition = new Vector3(cell.X, cell.Z/ 2 + CELL_YOFFSET, -cell.Y);			
		}
	}

	private void ShowInvalidCells(IEnumerable<Cell> cells, int cellCount)
	{
		while (_unusedInvalidCells.Count < cellCount)
			AddNewUnusedInvalidCell();
		

		foreach (var cell in cells)
		{
			// Same pooling steps as ShowValidCells, applied to the invalid lists.
			var gObject = _unusedInvalidCells[0];
			_unusedInvalidCells.RemoveAt(0);
			_usedInvalidCells.Add(gObject);
			gObject.SetActive(true);
			// One cell corresponds to two units of distance
			// but if the cell is higher (cell.Z>0) then the position between two cells is higher
			// to get this Position (the middle via Z) you have to devide it by two 
			gObject.transform.localPosition = new Vector3(cell.X, cell.Z / 2 + CELL_YOFFSET, -cell.Y);
		}
	}

	private void AddNewUnusedInvalidCell()
	{
		var invalidCell = CreateAndAttachInactiveGameObject("InvalidCell" , InvalidCellMaterial, _oneSquareMesh);
		_unusedInvalidCells.Add(invalidCell);
	}

	private void AddNewUnusedValidCell()
	{
		var validCell = CreateAndAttachInactiveGameObject("ValidCell", ValidCellMaterial, _oneSquareMesh);
		_unusedValidCells.Add(validCell);
	}

	private void ClearInvalidCells()
	{
		// Deactivates each used object and appends it to the unused list, emptying the used list.
		while (_usedInvalidCells.Count > 0)
		{
			_unusedInvalidCells.Add(_usedInvalidCells[0]);
			_usedInvalidCells[0].SetActive(false);
			_usedInvalidCells.RemoveAt(0);
		}
	}

	private void ClearValidCells()
	{
		while (_usedValidCells.Count > 0)
		{
			_unusedValidCells.Add(_usedValidCells[0]);
			_usedValidCells[0].SetActive(false);
			_usedValidCells.RemoveAt(0);
		}
	}

}
