/*
 * Shows an error popup's title, content and optional icon, and stores the data and close callback
 * in base-class fields.
 */
using GalsaNia.Quatatia.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Error
{
    public class ErrorNotification : AbstractNotification<ErrorNotificationData>
    {
        public Text Title;
        public Text Content;
        public Image Icon;

        protected override void ProcessData(ErrorNotificationData data)
        {
            _data = data;

            Title.text = data.Title;
            Content.text = data.Content;

            // The icon is only activated when an Image is assigned and a name is given; otherwise
            // its active state is left unchanged.
            if(Icon!=null && !string.IsNullOrEmpty(data.Icon))
            {
                Icon.gameObject.SetActive(true);
                Icon.sprite = IconUtils.GetIcon(data.Icon);
            }

            _onClose = data.OnClose;
        }


    }
}
