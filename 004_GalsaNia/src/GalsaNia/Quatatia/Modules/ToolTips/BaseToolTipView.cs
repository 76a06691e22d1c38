/*
 * Base for tooltip views. It caches the RectTransform in Awake and gives subclasses the OnAwake
 * hook. The generic subclass casts the incoming config to its own type, which throws for a
 * mismatched config. It keeps the config for GetData, which the manager uses to find the trigger,
 * and passes it on to the typed SetData.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.ToolTips
{
	public abstract class BaseToolTipView : MonoBehaviour
	{
		public RectTransform RectTransform
		{
			get; 
			protected set;
		}

		private void Awake()
		{
			RectTransform = gameObject.GetComponent<RectTransform>();
			OnAwake();
		}

		protected virtual void OnAwake()
		{
		}

		public void HideToolTip()
		{
			ToolTipManager.Instance.HideToolTip(this);
		}

		public abstract void SetData(IToolTipConfig data);
		public abstract IToolTipConfig GetData();
	}

	public abstract class BaseToolTipView<DataType> : BaseToolTipView where DataType : IToolTipConfig
	{
		protected DataType _data;
		public override void SetData(IToolTipConfig data)
		{
			_data = (DataType)data;
			SetData((DataType) data);
		}

		public abstract void SetData(DataType data);

		public override IToolTipConfig GetData()
		{
			return _data;
		}
	}

}
