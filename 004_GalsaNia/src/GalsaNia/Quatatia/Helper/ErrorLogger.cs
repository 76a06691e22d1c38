/*
 * Reports client errors to a remote service and escalates repeated errors. Each of the first three
 * LogError calls queues a throwException web call and shows a popup whose button or close ends the
 * game. From the fourth call on, the game is terminated at once without reporting. ResetErrorCount
 * restores the allowance of three. Asset-loading failures are reported without counting or a
 * popup.
 */
using UnityEngine;
using GalsaNia.Core.WebServices;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Helper {
    public class ErrorLoggerService : BaseService {
        private UpJsonCall<object> throwException;

        public ErrorLoggerService(IRemoteServices remoting) : base(remoting, "Util") {
            throwException = new UpJsonCall<object>(this, "throwException");
        }

        /// <summary>
        /// The call is only queued on the remote services, so delivery depends on the queue being
        /// flushed later.
        /// </summary>
        public void ThrowException(LogType type, string log) {
            WebMessage message = RemoteServices.CreateMessage(); // web service message
            throwException.PrepareMessage(message, type, log);
            RemoteServices.QueueMessage(throwException, message);
        }
    }

    public class ErrorLogger {
        private ErrorLoggerService _service;
        private int _loggedErrors;
        private IMessageBus _bus;

        public ErrorLogger(ErrorLoggerService service, IMessageBus bus) {
            _service = service;
            _loggedErrors = 0;
            _bus = bus;
        }

        public void LogError(LogType type, string log) {
            // For example, calls one to three each report and show a popup, while call four
            // publishes termination with the last flag true instead of false.
            if (_loggedErrors < 3) {
                _service.ThrowException(type, log);
                _loggedErrors++;
                ShowErrorNotification(log);
            } else {
                _bus.Publish<TerminateGameMessage>(new TerminateGameMessage(this, TerminateError.UncaughtException, new WebError() {
                    message = log
                }, true));
            }
        }

        private void ShowErrorNotification(string log) {
            ILocalization loca = ServiceLocator.Instance.GetService<ILocalization>();
            // With localization not ready, the error is still reported and counted but no popup
            // appears, so the player gets no restart button.
            if (!loca.IsInitialized)
                return;

            // The restart button and OnClose publish the same termination message, so dismissing
            // the popup ends the game as well.
            _bus.Publish<ShowPopupMessage>(new ShowPopupMessage(this, new NotificationConfig(typeof(ErrorNotification), new NotificationButton(Loca.Get("restart_game"), delegate(INotification notification) {
                _bus.Publish<TerminateGameMessage>(new TerminateGameMessage(this, TerminateError.UncaughtException, new WebError(){ message = log  }, false));
            }, NotificationButtonType.Blue), new ErrorNotificationData() {
                Content = Loca.Get("error_notification_content") + log,
                Title = Loca.Get("error_notification_title"),
                Icon = "fehlt",
                OnClose = delegate(INotification notification) {
                    _bus.Publish<TerminateGameMessage>(new TerminateGameMessage(this, TerminateError.UncaughtException, new WebError() { message = log }, false));
                }
            })));
        }

        public void ResetErrorCount() {
            _loggedErrors = 0;
        }

        public void LogAssetLoadingError(string resourceName) {
            // Does not touch _loggedErrors, so asset failures never lead to termination.
            _service.ThrowException(LogType.Log, "failed to load asset: " + resourceName);
        }
    }
}
