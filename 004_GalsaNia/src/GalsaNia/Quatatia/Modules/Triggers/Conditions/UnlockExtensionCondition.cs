/*
 * Fulfilled when the user owns a given park extension. On registration, progress is 1 if the
 * extension manager already lists the extension. After that, each park-extended message for that
 * id adds one to progress.
 */
using System.ComponentModel;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class UnlockExtensionCondition : VOCondition
    {
        public UnlockExtensionCondition()
        {
            // Target is preset to 1; Evaluate would also raise a Target of 0 to 1.
            Target = 1;
        }

        [TypeConverter(typeof(WonderlandEditor.ExtensionFieldConverter))]
        public string extension_id
        {
            get;
            set;
        }
        
        protected override void Init()
        {
            Subscribe(_bus.Subscribe<ParkExtendedMessage>(OnParkExtended));
            // Register calls Init before CalcProgress, so the manager must be looked up here
            // before its first use.
            _extensionManager = ServiceLocator.Instance.GetService<IExtensionManager>();
        }

        private IExtensionManager _extensionManager;
        
        private void OnParkExtended(ParkExtendedMessage msg)
        {
            if ((MongoId) extension_id == (string) msg.ExtensionId)
                Progress++;
        }

        protected override int CalcProgress()
        {
            return _extensionManager.HasUserExtension(extension_id) ? 1 : 0;
        }

        public override string GetTaskText()
        {
            return Services.Loca.Get("condition_text_unlock_extension");
        }
    }
}
