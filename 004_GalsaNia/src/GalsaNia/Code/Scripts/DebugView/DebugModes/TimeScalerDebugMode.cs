/*
 * Debug panel that drives Unity's global time scale from a slider and toggles a QuickDialogues
 * component on the scene's DebugView object. The slider value is kept in a field and written to
 * Time.timeScale on every GUI pass, so while the panel is drawn it overrides any other change to
 * the time scale. Reset puts the field back to 1 and removes the component if this panel added it.
 */
using GalsaNia.Quatatia.Modules.Test;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class TimeScalerDebugMode : AbstractDebugMode
	{
		private const float DEFAULT_TIME_SCALE = 1.0F;
		private bool _quickDialoguesActivated;

		private float _currentTimeScale = DEFAULT_TIME_SCALE;
		/// <summary>
		/// Searches the scene on every access, so each use costs a lookup, and it yields null when
		/// no DebugView exists.
		/// </summary>
		private DebugView _componentAnchor
		{	
			get { return GameObject.FindObjectOfType<DebugView>(); }
		}
		
		public override DebugViewCategory Category
		{
			get { return DebugViewCategory.QuickPlay; }
		}

		public override string Name
		{
			get { return "Speed up"; }
		}

		public override string Description
		{
			get { return "Gogo quick quick fast fast"; }
		}

		public override int Priority
		{
			get { return 99; }
		}

		public override void Show()
		{
			base.Show();
		}

		public override void Update(bool viewEnabled)
		{
		}

		public override void PrintStaticContent()
		{
		}

		public override void PrintScrollViewContent()
		{
			GUILayout.Label("Current timescale:" + _currentTimeScale);
			// The range is 0 to 5: at 0 Unity's scaled time stops, and at 2 it runs at double
			// speed.
			_currentTimeScale = GUILayout.HorizontalSlider(_currentTimeScale, 0.0F, 5.0F);
			Time.timeScale = _currentTimeScale;

			// The toggle is offered only when there is a DebugView to attach the component to.
			if (_componentAnchor != null)
			{
				if (_quickDialoguesActivated)
				{
					if (GUILayout.Button("Deactivate QuickDialogues"))
					{
						DeactivateQuickDialogues();
					}
				}
				else
				{
					if (GUILayout.Button("Activate QuickDialogues"))
					{
						ActivateQuickDialogues();
					}
				}
			}

			if (GUILayout.Button("Reset"))
			{
				Reset();
			}
		}

		private void ActivateQuickDialogues()
		{
			_componentAnchor.gameObject.AddComponent<QuickDialogues>();
			_quickDialoguesActivated = true;
		}

		private void DeactivateQuickDialogues()
		{
			Object.Destroy(_componentAnchor.GetComponent<QuickDialogues>());
			_quickDialoguesActivated = false;
		}

		private void Reset()
		{
			// Time.timeScale is not set here; the next GUI pass applies the restored value through
			// the slider code.
			_currentTimeScale = DEFAULT_TIME_SCALE;
			if (_quickDialoguesActivated)
			{
				DeactivateQuickDialogues();
			}
		}
	}
}
