/*
 * Tooltip data: the title, the text and the owning trigger. PrefabName picks the prefab under
 * Prefabs/UI/ToolTips, and subclasses can override it.
 */
namespace GalsaNia.Quatatia.Modules.ToolTips
{
	public class ToolTipConfig : IToolTipConfig
	{
		public ToolTipConfig(string title, string text, BaseToolTipTrigger trigger)
		{
			Title = title;
			Text = text;
			Trigger = trigger;
		}

		public string Title { get; private set; }
		public string Text { get; private set; }

		public virtual string PrefabName
		{
			get { return "StandardToolTip"; }
		}

		public BaseToolTipTrigger Trigger { get; private set; }

	}
}
