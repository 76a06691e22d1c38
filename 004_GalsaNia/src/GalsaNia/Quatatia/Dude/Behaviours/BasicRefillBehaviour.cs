using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools.Commands;
using GalsaNia.Quatatia.Terrain.Navigation;

namespace GalsaNia.Quatatia.Dude.Behaviours
{
    /// <summary>
    /// A refill behaviour
    /// </summary>
    public class BasicRefillBehaviour : IDudeBehaviour
    {
        /// <summary>
        /// Target
        /// </summary>
        protected NavigationNode _target;

        /// <summary>
        /// Item name
        /// </summary>
        protected string _itemName;

        /// <summary>
        /// Animation name
        /// </summary>
        protected string _refillAnimation;

        /// <summary>
        /// Inventory
        /// </summary>
        protected IInventoryManager _inventory;

        /// <summary> 
        /// Equipment
        /// </summary>
        protected IEquipmentManager _equipment;

        /// <summary>
        /// The slot
        /// </summary>
        protected IInventorySlot _slot;

        /// <summary>
        /// Messagebus
        /// </summary>
        protected IMessageBus _bus;

        /// <summary>
        /// Was for equipp flag
        /// </summary>
        bool _waitForFinalize;

        /// <summary>
        /// Equip token
        /// </summary>
        MessageSubscriptionToken _equiptoken;

        /// <summary>
        /// Creates a new instance of BasicRefill
        /// </summary>
        public BasicRefillBehaviour(string name, string itemName, string refillAnimation = null)
        {
            Name = name;
            _itemName = itemName;
            _refillAnimation = refillAnimation;

            _inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            _equipment = ServiceLocator.Instance.GetService<IEquipmentManager>();
            _bus = ServiceLocator.Instance.GetService<IMessageBus>();
        }

        /// <summary>
        /// Name of the behaviour
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Owner
        /// </summary>
        public Dude Owner { get; set; }

        /// <summary>
        /// Behaviour priority
        /// </summary>
        public DudeBehaviourPriority Priority
        {
            get { return DudeBehaviourPriority.Overwrite; }
        }

        /// <summary>
        /// Execution behaviour
        /// </summary>
        public virtual bool Execute()
        {
            NavigationNode nodeToGo = null;

            // A blocked station is reached through its first free neighbour, while facing the
            // station centre.
            if (_target.Blocked)
            {
                nodeToGo = _target.Neighbours.FirstOrDefault(target => !target.Blocked);
            }
            else
            {
                nodeToGo = _target;
            }

            if (nodeToGo != null && !nodeToGo.Blocked)
            {
                var msg = new MoveAndDoSomethingMessage(nodeToGo, () => { ArrivedAtRefillStation(); }, null, _target.Center, this);
                _bus.Publish(msg);
                return true;
            }
            // With nowhere to stand the slot and target are cleared, so the behaviour needs
            // triggering again.
            Reset();
            return false;
        }

        /// <summary>
        /// Shows the cause of failure
        /// </summary>
        public void ShowCause()
        {
            Owner.Say("message_cant_find_interactionpoint");
        }

        /// <summary>
        /// Sets trigger parameters, which will prepare the behaviour for execution
        /// </summary>
        public virtual bool Triggered(params object[] triggerParameters)
        {
            return false;
        }

        /// <summary>
        /// Resets fields
        /// </summary>
        protected void Reset()
        {
            _slot = null;
            _target = null;
        }

        /// <summary>
        /// Determines wheter or not the refill action is valid
        /// </summary>
        /// <param name="slot">slot for a tool to be checked</param>
        protected bool RefillValid(IInventorySlot slot)
        {
            if (slot != null)
            {
                var template = slot.Item.ProductTemplate.GetExtensionData<VOToolTemplate>();
                var tool = slot.Item.GetExtensionData<VOTool>();
                // Refill is valid only while the tool is below its template's full durability.
                return tool.Durability < template.Durability;
            }
            return false;
        }

        /// <summary>
        /// Arrived at refill station
        /// </summary>
        protected bool ArrivedAtRefillStation()
        {
            if (RefillValid(_slot))
            {
                var command = new RefillToolCommand(_slot);
                command.Execute();
                // A slot not yet equipped is equipped first, and the refill ends once the matching
                // EquippedMessage arrives.
                if (!_slot.Equipped)
                {
                    _equiptoken = _bus.Subscribe<EquippedMessage>(OnItemEquipped);
                    _equipment.EquipSlot(_slot);
                    _waitForFinalize = true;
                }
                else
                {
                    FinalizeRefill();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Called when item is equipped
        /// </summary>
        private void OnItemEquipped(EquippedMessage msg)
        {
            // Equip messages for other slots are ignored and the subscription stays until this
            // slot reports.
            if (msg.Slot == _slot && _waitForFinalize)
            {
                _equiptoken.Dispose();
                FinalizeRefill();
            }
        }

        /// <summary>
        /// Ends the refill
        /// </summary>
        private void FinalizeRefill()
        {
            if (_refillAnimation != null)
            {
                Owner.PlaySpecialAnimation(_refillAnimation, null, false);
            }
            // Clearing the slot and target ends this refill.
            Reset();
        }
    }
}
