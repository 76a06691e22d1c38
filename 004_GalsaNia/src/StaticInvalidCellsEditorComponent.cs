/*
 * Lets a blocked-cell list be edited by clicking cells. Setting Edit to true starts an input mode
 * that loads x,y pairs from the BlockedCells text resource, shows them as invalid overlays, and
 * toggles a cell on each click. Save commits the mode, which writes the set to
 * Assets/Resources/BlockedCells.txt, while setting Edit to false cancels it. Both endings publish
 * an empty invalid-cell list to clear the overlay.
 */
using System.IO;
using System.Linq;
using System.Text;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;
using Random = System.Random;

public class StaticInvalidCellsEditorComponent : MonoBehaviour
{
	CellOverlayRenderComponent _cellOverlayRenderer;
	IInputManager _inputManager;
	bool _edit;

	public CellOverlayRenderComponent CellOverlayRenderer
	{
		get { return _cellOverlayRenderer; }
		set { _cellOverlayRenderer = value; }
	}

	public void Awake()
	{
		_inputManager = ServiceLocator.Instance.GetService<IInputManager>();
	}

	public bool Edit
	{
		get { return _edit; }
		set
		{
			// Returns early on an unchanged value, so a mode is never started or stopped twice.
			if (_edit == value)
				return;
			_edit = value;
			if (_edit)
			{
				var mode = new EditStaticInvalidCellsInputMode();
				_inputManager.StartInputMode(mode);
			}
			else
				_inputManager.StopInputMode(InputModeStop.Cancel);
		}
	}

	public void Save()
	{
		_inputManager.StopInputMode(InputModeStop.Commit);
		// Sets the field directly rather than the property, so the Edit setter does not also issue
		// a Cancel.
		_edit = false;
	}

	public class EditStaticInvalidCellsInputMode : IInputMode
	{
		/// <summary>
		/// Holds each cell at most once, which lets OnClicked toggle membership.
		/// </summary>
		readonly System.Collections.Generic.HashSet<Cell> _cells = new System.Collections.Generic.HashSet<Cell>();
		IMessageBus _messageBus;

		public void Start()
		{
			// The bus must be fetched before OnCellsChanged publishes the loaded cells.
			LoadCells();
			_messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
			OnCellsChanged();
		}

		private void OnCellsChanged()
		{
			_messageBus.Publish(new ShowInvalidCellsMessage(this, _cells));
		}

		private void LoadCells()
		{
			var raw = Resources.Load<TextAsset>("BlockedCells");
			if (raw == null || raw.text.Trim().Length == 0)
				return;

			// Reads comma-separated integers as x,y pairs. int.Parse allows the surrounding
			// whitespace, so the newlines SaveCells writes are accepted.
			var nums = raw.text.Split(',')
				.Select(each => int.Parse(each))
				.ToArray();

			for (int i = 0; i < nums.Length; i += 2)
			{
				_cells.Add(Cell.GetCell(nums[i], nums[i + 1]));
			}
		}

		public void Commit()
		{
			SaveCells();
			_messageBus.Publish(new ShowInvalidCellsMessage(this, Enumerable.Empty<Cell>()));
		}

		private void SaveCells()
		{
			using (FileStream fs = new FileStream("Assets/Resources/BlockedCells.txt", FileMode.Create, FileAccess.Write, FileShare.Read))
			using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
			{
				// Every cell but the last is written as "x,y," followed by a newline, and the last
				// as "x,y", so splitting on commas leaves no empty entry. For example, cells (1,2)
				// and (3,4) produce "1,2," and then "3,4".
				foreach (Cell cell in _cells.Take(_cells.Count - 1))
				{
					sw.WriteLine("{0},{1},", cell.X, cell.Y);
				}
				if (_cells.Count > 0)
					sw.Write("{0},{1}", _cells.Last().X, _cells.Last().Y);
			}
		}

		public void Cancel()
		{
			_messageBus.Publish(new ShowInvalidCellsMessage(this, Enumerable.Empty<Cell>()));
		}

		/// <summary>
		/// Left empty; this mode reacts only to OnClicked.
		/// </summary>
		public void SetCurrentCell(Cell cell)
		{
		}

		public void SetDown(bool down, Cell cell)
		{
		}

		public void OnClicked(Cell cell)
		{
			if (_cells.Contains(cell))
				_cells.Remove(cell);
			else
				_cells.Add(cell);
			OnCellsChanged();
		}

		public void OnEntitySelected(GameEntity entity)
		{
		}

		public bool IsHotZone(Cell cell)
		{
			// No hot zones, and edge scrolling is turned off while editing.
			return false;
		}

		public bool ShouldScrollAtBorder
		{
			get { return false; }
		}

		public void OnEntityHeldDown(GameEntity entity)
		{
		}
	}
}
