/*
 * Draws a panel of unrelated debug controls with Unity's immediate-mode GUI. PrintStaticContent
 * runs on every GUI pass, and each GUILayout.Button call returns true only on the pass that
 * handles its click. Text fields keep their contents in string fields between passes, and the
 * actions read them only when clicked. A click can dispatch a game command, change PlayerPrefs,
 * swap shaders on live renderers, add or remove a component, throw a test exception or trigger the
 * portal.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Maintenance.Debug;
using UnityEngine;
using GalsaNia.Quatatia.Modules.DailyMap.Portal;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class MISCDebugMode : AbstractDebugMode
	{
		private string _xpToGrant = "1000";

		/// <summary>
		/// Every shader name maps to its partner and the partner maps back. One Switch Shaders
		/// click flips each listed material to the other variant, and a second click restores it;
		/// shaders not in the table are left alone.
		/// </summary>
		private Dictionary<string, string> _shaderSwitch = new Dictionary<string, string>()
		{
			{"KA Base/Ground SinglePass VertexLit", "KA Base/Ground Surface Shader"},
			{"KA Base/Ground Surface Shader", "KA Base/Ground SinglePass VertexLit"},

			{"KA Base/WavingWater SinglePass VertexLit", "KA Base/LegacyFogWindShader"},
			{"KA Base/LegacyFogWindShader", "KA Base/WavingWater SinglePass VertexLit"},

			{"KA Base/Overlay SinglePass VertexLit", "KA Base/Overlay Surface Shader"},
			{"KA Base/Overlay Surface Shader", "KA Base/Overlay SinglePass VertexLit"},

			{"KA Base/Groundoverlay SinglePass VertexLit", "KA Base/Ground Overlay Surface Shader"},
			{"KA Base/Ground Overlay Surface Shader", "KA Base/Groundoverlay SinglePass VertexLit"},
		};

		private string _energyValue = "1";

		private string _stringLenght = "1000";

		public override string Description
		{
			get { return "All the things which belong nowhere else"; }
		}

		public override string Name
		{
			get { return "MISC Debug Mode"; }
		}

		public override int Priority
		{
			get { return 120;}
		}

		public override void PrintScrollViewContent()
		{
		}

		public override void PrintStaticContent()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Xp to grant:");
			_xpToGrant = GUILayout.TextField(_xpToGrant);
			GUILayout.EndHorizontal();

			float xpValue;

			// The && short-circuits, so the text is parsed only on the click pass, and text that
			// is not a number makes the click do nothing. The int cast truncates toward zero, so
			// "12.7" grants 12 XP.
			if (GUILayout.Button("GrantSomeXP", BUTTON_STYLE) && float.TryParse(_xpToGrant, out xpValue))
			{
				DebugCommand command=new DebugCommand(new GrantXPVariation((int)xpValue));
				command.Execute();
			}

			if (GUILayout.Button("Reset Rating", BUTTON_STYLE))
			{
				PlayerPrefs.SetInt("WonderLand_Rating_hide", 0);
			}

			if (GUILayout.Button("Switch Shaders", BUTTON_STYLE))
			{
				// FindObjectsOfType returns only active objects, and reading materials gives each
				// renderer its own material instances. The swap therefore changes what is in the
				// scene now, not the shared material assets.
				MeshRenderer[] allMeshrenderers = UnityEngine.Object.FindObjectsOfType<MeshRenderer>();

				foreach (MeshRenderer meshRenderer in allMeshrenderers)
				{
					foreach (Material material in meshRenderer.materials)
					{
						string findShaderPath;
						if (_shaderSwitch.TryGetValue(material.shader.name, out findShaderPath))
						{
							material.shader = Shader.Find(findShaderPath);
						}
					}
				}
			}

			//toggle quickstats
			if (GUILayout.Button("Toggle Quickstats", BUTTON_STYLE))
			{
				Bootstrap boot = ServiceLocator.Instance.GetService<ICoroutineStarter>() as Bootstrap;

				// Unity's bool conversion is false for null, so this also skips the block when the
				// service is not a Bootstrap and the as-cast yields null.
				if (boot)
				{
					QuickStats stats = boot.GetComponent<QuickStats>();

					// Works as a toggle: an existing QuickStats component is destroyed, otherwise
					// a new one is added to the Bootstrap's game object.
					if (stats != null)
					{
						UnityEngine.Object.Destroy(stats);
						
					}
					else
					{
						boot.gameObject.AddComponent<QuickStats>();
					}
				}
			}
			
			// Throw some dummy exception
			if (GUILayout.Button("Throw some Exception", BUTTON_STYLE))
			{
				throw new Exception("Test an exception");
			}

			GUILayout.BeginHorizontal();
			GUILayout.Label("Stringlength");
			_stringLenght = GUILayout.TextField(_stringLenght);
			GUILayout.EndHorizontal();

			// The Use Portal button is drawn only while a PortalModule instance exists.
			if (PortalModule.Instance != null)
			{
				if (GUILayout.Button("Use Portal", BUTTON_STYLE))
				{
					PortalModule.Instance.EntityClicked(true);
				}
			}
		}
	}
}
