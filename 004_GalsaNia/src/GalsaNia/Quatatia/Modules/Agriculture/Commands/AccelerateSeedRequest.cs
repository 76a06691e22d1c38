/*
 * A paid request that finishes a plant at once. After the base step it clears the plant's
 * remaining water need and sets its completion time to now. It adds the plant's id as instance_id
 * to the transfer data of the buyAccelerateSeed command.
 */
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Park.Commands;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.User.Level;
using UnityEngine;
using GalsaNia.Quatatia.Helper;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Agriculture.Commands
{
	public class AccelerateSeedRequest : BasePaymentRequest<AccelerateSeedRequest>
	{
		public const string BUY_OPTION = "finish_seed_base";

		private PlantDataProvider _plant;

		public AccelerateSeedRequest(IPrice price, PlantDataProvider plant)
			: base(price)
		{
			_plant = plant;
		}

		protected override void ExecuteCommand()
		{
			base.ExecuteCommand();
			_plant.Data.RequiredWater = 0;
			_plant.Data.CompletionTime = EpochTime.NOW();
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			base.AddTransferData(data);
			data.Add("instance_id", _plant.Id);
		}
		
		public override string CommandName
		{
			get { return "buyAccelerateSeed"; }
		}
	}
}
