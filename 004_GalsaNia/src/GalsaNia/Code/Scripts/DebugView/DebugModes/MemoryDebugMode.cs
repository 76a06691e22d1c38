/*
 * Shows a Memory panel whose scrolling area is filled entirely by a MemoryData object created once
 * per mode instance. Any state that object keeps lasts as long as the mode does. Show, Update and
 * DrawGizmos only defer to the base class.
 */
using GalsaNia.BW.Game.Unity.DebugView;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class MemoryDebugMode : AbstractDebugMode
	{
		private MemoryData _memoryData;

		public MemoryDebugMode()
		{
			_memoryData = new MemoryData();
		}

		public override string Name
		{
			get { return "Memory"; }
		}

		public override string Description
		{
			get { return "Allows you to do Memorydumps"; }
		}

		public override int Priority
		{
			get { return 101; }
		}

		public override void Show()
		{
			base.Show();
		}

		public override void Update(bool viewEnabled)
		{
			base.Update(viewEnabled);
		}

		public override void PrintStaticContent()
		{
		}

		public override void PrintScrollViewContent()
		{
            // Called on each GUI pass, so whatever Print draws is rebuilt on every pass.
            _memoryData.Print();
		}

		public override void DrawGizmos()
		{
			base.DrawGizmos();
		}
	}
}
