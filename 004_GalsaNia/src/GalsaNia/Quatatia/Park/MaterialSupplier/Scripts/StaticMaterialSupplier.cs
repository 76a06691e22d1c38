/*
 * A scene component that marks a fixed material supplier spot and becomes a real entity at run
 * time. Its nested formatter, registered through RegisterFormatters, reads the component's fields
 * from binary scene data. Writing throws outside edit mode. Instantiate resolves the template by
 * Identifier and skips suppliers above the user's level. It converts the transform plus an offset
 * into cell coordinates and has the factory manager create the entity from fresh supplier data.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.TerrainCreation.LevelEditor;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.User.Level;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GalsaNia.Quatatia.Park.MaterialSupplier.Scripts
{
    public class StaticMaterialSupplier : SnappableObject
    {
        public string Identifier;
        public bool RememberState;
        public string StaticSupplierId;

        private class StaticMaterialSupplierValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<StaticMaterialSupplier>
        {
            private const int Version = 1;

            public Type FormattedType => typeof(StaticMaterialSupplier);

            public void Write(StaticMaterialSupplier source, IBinarySerializer target)
            {
                throw new Exception("Writing the scene will only work in Editmode");
            }

            public StaticMaterialSupplier Create()
            {
                GameObject gameObject = new GameObject();
                return gameObject.AddComponent<StaticMaterialSupplier>();
            }

            public StaticMaterialSupplier Read(IBinarySerializer source, StaticMaterialSupplier target)
            {
                // The version is always consumed. Data older than version 1 leaves the target
                // unchanged.
                int version = source.Read<int>();

                if (version >= Version)
                {
                    // The fields are read in a fixed order (name, identifier, position, remember
                    // flag, static id), and the written data must follow the same order.
                    target.gameObject.name = source.Read<string>();

                    target.Identifier = source.Read<string>();

                    target.transform.position = source.Read<Vector3>();
                    target.RememberState = source.Read<bool>();
                    target.StaticSupplierId = source.Read<string>();
                }

                return target;
            }
        }

        public GameEntity Instantiate(int x, int y, int z)
        {
            var factoryManager = ServiceLocator.Instance.GetService<IFactoryManager>();
            var materialSupplierTemplate = (VOMaterialSupplierTemplate)factoryManager.GetFactory<MaterialSupplierFactory>().GetTemplate(Identifier);

            // This returns null, creating no entity, when the supplier template needs a higher
            // level than the user has.
            if (materialSupplierTemplate.Level >
                ServiceLocator.Instance.GetService<IUserLevelProvider>().Level.Level)
            {
                return null;
            }

            // No Id is set here, and HarvestMaterialSupplierModule picks the static harvest
            // command when Data.Id is null. Price is copied from the template, so the factory
            // chooses the premium module for priced templates.
            var data = new VOMaterialSupplier
            {
                StaticSupplierId = (MongoId)StaticSupplierId,
                MaterialSupplierId = Identifier,
                QuarriesLeft = materialSupplierTemplate.QuarryAmount,
                Price = materialSupplierTemplate.Price,
                RememberState = RememberState,
                cell_x = (int)Math.Floor(transform.position.x + x),
                cell_y = (int)(-Math.Floor(transform.position.z) - z),
                cell_z = (int)Math.Round(transform.position.y * 2),
                Scale = 1,
                BonusItems = new List<VOBonusProduct>()
            };
            var factory = ServiceLocator.Instance.GetService<IFactoryManager>();

            return factory.CreateEntity(data);
        }

        public static void RegisterFormatters()
        {
            // This must run before scene data containing these components is read, or the
            // formatter will not be found.
            BinarySerializer.RegisterFormatter(new StaticMaterialSupplierValueFormatter());
        }
    }
}
