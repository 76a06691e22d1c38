/*
 * Computes the park's decoration total from live entities and broadcasts it on the message bus as
 * a DecorationValueChangedMessage. The total is never stored: CurrentDecoValue walks the Main
 * instance's decoration and building entities on every read. A publish happens whenever a
 * CompleteParkHandledMessage arrives and whenever ChangeDecorationValue is called, and each
 * publish carries a freshly computed total.
 */
namespace GalsaNia.Quatatia.Modules.Decoration {
    using Core.Application;
    using Core.Game.Entities;
    using Core.Messages;
    using Park;
    using Park.Messages;
    using Items.Patterns;
    using Items.Products;
    using ValueObjects.ExtensionData;
    public class DecorationManager : InitializableService, IDecorationManager {
        private IInstanceManager _instanceManager;
        private IProductManager _productManager;

        /// <summary>
        /// Sums the template DecorationValue of decorations in the DECORATED state, then adds, for
        /// each building whose pattern list is not null, the DecorationValue of each pattern's
        /// product template. Two decorated items worth 5 and 3 plus one building with two patterns
        /// worth 2 each give 12.
        /// </summary>
        public float CurrentDecoValue {
            get {
                float value = 0.0f;
                var decoList = _instanceManager.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.DECORATIONS);
                foreach (GameEntity ent in decoList) {
                    if (ent.CurrentState != GameEntityState.DECORATED) {
                        continue;
                    }
                    DecorationDataProvider prov = ent.GetModule<DecorationDataProvider>();
                    value += prov.Template.DecorationValue;
                }
                var buildingList = _instanceManager.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS);
                foreach (var ent in buildingList) {
                    var prov = ent.GetModule<BuildingDataProvider>();
                    if (prov.Data.Patterns != null) {
                        foreach (var pat in prov.Data.Patterns) {
                            var prod = _productManager.GetTemplate(pat.ProductId);
                            // Explicit cast, so a product template that does not implement
                            // IExtensionDataProvider throws InvalidCastException here.
                            var dataProvider = ((IExtensionDataProvider)prod).GetExtensionData<IPatternTemplate>();
                            value += dataProvider.DecorationValue;
                        }
                    }
                }
                return value;
            }
        }

        public DecorationManager(IMessageBus messageBus, IInstanceManager instanceManager, IProductManager productManager) : base(messageBus) {
            _instanceManager = instanceManager;
            _productManager = productManager;
            // Subscribed in the constructor rather than in InitializeSelf.
            _bus.Subscribe<CompleteParkHandledMessage>(OnParkReceived);
        }
        private void OnParkReceived(CompleteParkHandledMessage obj) {
            _bus.Publish(new Messages.DecorationValueChangedMessage(this, this.CurrentDecoValue));
        }

        public override int PriorityNum {
            get { return 2; }
        }

        protected override void DeInitializeSelf() {
            IsInitializedSelf = false;
        }

        protected override void InitializeSelf() {
            IsInitializedSelf = true;
        }
        public void ChangeDecorationValue(float change) {
            _bus.Publish(new Messages.DecorationValueChangedMessage(this, this.CurrentDecoValue));
        }
    }
}
