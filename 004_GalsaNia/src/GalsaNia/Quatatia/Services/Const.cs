/*
 * Static access to game constants through the IGameConstants service, found through the service
 * locator on first use and cached. Has returns false while the service can't be found, and a
 * missing service is looked up again on the next call.
 */
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Services
{
	public static class Const
	{
		private static IGameConstants _gameConstants;

		public static float Get(string key)
		{
			if (Const._gameConstants == null)
			{
				Const._gameConstants = ServiceLocator.Instance.GetService<IGameConstants>();
			}
			return Const._gameConstants.GetNumber(key);
		}

		public static bool Has(string key)
		{
			// The service is fetched on first use and cached, as in Get.
			if (Const._gameConstants == null)
			{
				Const._gameConstants = ServiceLocator.Instance.GetService<IGameConstants>();
			}
			return Const._gameConstants != null && Const._gameConstants.HasNumber(key);
		}
	}
}
