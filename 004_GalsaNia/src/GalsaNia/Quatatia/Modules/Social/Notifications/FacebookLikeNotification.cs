/*
 * Popup offering a Facebook like. Its SendLike button handler finds FacebookIntegrationManager
 * through the service locator, starts the like flow and closes the popup; ProcessData ignores the
 * popup data.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Social.Notifications;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Social.Notifications
{
    public class FacebookLikeNotification : AbstractNotification<StandardNotificationData>
    {
        #region MonoBehaviours

        protected override void ProcessData(StandardNotificationData data)
        {
        }

        protected override void LateInit()
        {
            base.LateInit();
        }

        #endregion

        #region Public Methods

        public void SendLike()
        {
            _serviceLocator.GetService<FacebookIntegrationManager>().FacebookLike();
            Close();
        }

        #endregion
    }
}
