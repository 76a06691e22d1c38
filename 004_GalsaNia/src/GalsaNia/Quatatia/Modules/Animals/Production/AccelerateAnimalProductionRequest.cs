/*
 * Paid request that finishes an animal's production at once. After the base payment command
 * executes, the local completion time is set to now. The request sends the animal's instance id
 * under the "accelerateAnimalProduction" command name.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.Animals.Production
{
	public class AccelerateAnimalProductionRequest : BasePaymentRequest<AccelerateAnimalProductionRequest>
	{
		public const string BUY_OPTION = "finish_animal_production_base";
		private AnimalDataProvider _animal;

		public AccelerateAnimalProductionRequest( Payment.IPrice price, AnimalDataProvider animal ) : base( price, 1 )
		{
			_animal = animal;
		}

		protected override void ExecuteCommand()
		{
			base.ExecuteCommand();
			_animal.Data.CompletionTime = Helper.EpochTime.NOW();
		}
		
		protected override void AddTransferData( Dictionary<string, object> data )
		{
			base.AddTransferData( data );
			data.Add( "instance_id", _animal.Id );
		}

		public override string CommandName
		{
			get
			{
				return "accelerateAnimalProduction";
			}
		}
	}
}
