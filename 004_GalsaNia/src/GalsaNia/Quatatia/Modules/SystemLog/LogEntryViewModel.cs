/*
 * View model for one row of the system log. It shows an entry's creation time and a localized
 * message, and hides the row when there is no entry.
 */
namespace GalsaNia.Quatatia.Modules.SystemLog
{
    using System;
    using GalsaNia.Quatatia.Services;
    using UnityEngine;
    using UnityEngine.UI;

    public class LogEntryViewModel : ViewModelBehavior
    {
        ILogEntry _data;
        public Text Date;
        public Text Message;
        ILocalization _loca;

        protected override void registerServices()
        {
            base.registerServices();
            _loca = _serviceLocator.GetService<ILocalization>();
        }

        public ILogEntry Data
        {
            get { return _data; }
            // Every assignment redraws the row, including assigning null.
            set
            {
                _data = value;
                Refresh();
            }
        }

        void Refresh()
        {
            if (Data == null)
            {
                // A null entry hides the row and leaves the old texts in place.
                gameObject.SetActive(false);
                return;
            }                

            gameObject.SetActive(true);
            // Formats as day.month.year hours:minutes on a 24-hour clock.
            Date.text = string.Format("{0:dd.MM.yyyy HH:mm}", _data.Created);
            // The localization key is built from the entry type, so type "x" looks up
            // "system_notification_x_content" with the entry's parameters.
            Message.text = _loca.GetString("system_notification_" + _data.Type + "_content", _data.Params);      
        }
    }
}
