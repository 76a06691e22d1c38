using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Shop.Scripts
{

/// <summary>
/// Opening parameters for ShopWindow: which seller's goods to list and the building upgrade stage
/// that items are compared against.
/// </summary>
public class ShopWindowAction : BaseWindowAction
{
	/// <summary>
	/// For a seller without a building: stage 0, so only items that need no upgrade are open.
	/// </summary>
	public ShopWindowAction(string sellerId) : this(sellerId, 0)
	{
	}

	public ShopWindowAction(string sellerId, int upgradeStage)
	{
		SellerId = sellerId;
		UpgradeStage = upgradeStage;
	}

	public string SellerId 
	{
		get;
		private set;
	}

	public int UpgradeStage
	{
		get;
		private set;
	}

}

}
