/*
 * Generic layer over the non-generic ParkObjectDataProvider. It passes owner, template, data, type
 * and batch manager to the base and also keeps template and data in typed fields. Subclasses then
 * read them as TTemplate and TData without casts; the protected constructor means only derived
 * providers create one.
 */
namespace GalsaNia.Quatatia.Park{
	
	using GalsaNia.Core.Game.Entities;
	using GalsaNia.Quatatia.ValueObjects;
	using GalsaNia.Quatatia.WebServices.Batches;

	/// <summary>
	/// ParkObjectDataProvider ties the new entity data with the owning GameEntity.
	/// </summary>
	public class ParkObjectDataProvider<TTemplate, TData> : ParkObjectDataProvider where TTemplate : VOParkObjectTemplate where TData : VOParkObject {
		
		protected TTemplate template;
		protected TData data;

		public TTemplate Template { get { return template; } }

		public TData Data { get { return data; } }

		protected ParkObjectDataProvider( GameEntity owner, TTemplate template, TData data, GameEntityType type, IBatchManager batchManager )
			: base( owner, template, data, type, batchManager ) {

			this.template = template;
			this.data = data;
		}
	}
}
