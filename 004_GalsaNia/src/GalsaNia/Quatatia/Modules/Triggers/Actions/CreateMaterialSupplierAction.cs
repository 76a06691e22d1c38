/*
 * Trigger action that places a new material supplier in the park. Execute looks up the supplier's
 * template by MaterialSupplierId and builds a value object with a fresh id, the configured cell
 * and rotation, the template's quarry amount and price, and an empty bonus list. The factory
 * manager then creates and adds the entity. AddParams reports that entity's id, so it relies on
 * Execute having run on this same instance, since the entity field is not serialized.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Actions{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using GalsaNia.WonderlandEditor;
	using GalsaNia.Quatatia.Park;
	using Newtonsoft.Json;
	using GalsaNia.Quatatia.Park.MaterialSupplier;
	using GalsaNia.Core.Service;
	using GalsaNia.Quatatia.Modules.Mongo;
	using GalsaNia.Core.Game.Entities;

	[Serializable]
	public class CreateMaterialSupplierAction : VOAction
	{
		[NonSerialized]
		GameEntity _createdEntity;

		[ExcelField("material_supplier", "identifier")]
		[JsonProperty("material_supplier_id")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		public string MaterialSupplierId { get; set; }

		[JsonProperty("cell_x")]
		public int CellX { get; set; }

		[JsonProperty("cell_y")]
		public int CellY { get; set; }

		[JsonProperty("cell_z")]
		public int CellZ { get; set; }

		[JsonProperty("rotation")]
		public float rotation { get; set; }

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			var factoryManager = ServiceLocator.Instance.GetService<IFactoryManager>();
			// The cast requires the template registered under this id to be a
			// VOMaterialSupplierTemplate.
			var template = (VOMaterialSupplierTemplate)factoryManager.GetFactory<MaterialSupplierFactory>().GetTemplate(MaterialSupplierId);
			var vo = new VOMaterialSupplier { Id = MongoId.CreateNew(),
				cell_x = CellX,
				cell_y = CellY,
				cell_z = CellZ,
				Rotation = rotation,
				MaterialSupplierId = MaterialSupplierId,
				QuarriesLeft = template.QuarryAmount,
				Price = template.Price,
				Scale = 1f,
				BonusItems = new global::System.Collections.Generic.List<global::GalsaNia.Quatatia.Modules.Items.Products.VOBonusProduct>(),
			};
			 _createdEntity = ServiceLocator.Instance.GetService<IFactoryManager>().CreateEntityAndAdd(vo);
		}

		protected override void AddParams(Dictionary<string, object> backendParams)
		{
			base.AddParams(backendParams);



			// Dictionary.Add throws on a duplicate key, so the base must not already have added
			// created_id.
			backendParams.Add("created_id", _createdEntity.GetModule<MaterialSupplierDataProvider>().Id);
		}

	}
}
