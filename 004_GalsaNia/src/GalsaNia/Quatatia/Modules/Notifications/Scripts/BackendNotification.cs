/*
 * Notification base for backend data. ProcessData keeps the typed data and copies its Id. Close
 * first reports that Id as fetched through the backend notification manager and then runs the
 * normal close.
 */
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Notifications.Scripts
{
  public class BackendNotification<T> : AbstractNotification<T>
    where T : BackendNotificationData
  {
    // Fields
    protected T _data;
    protected IBackendNotificationManager _manager;

    public BackendNotification() : base()
    {
    }

    protected override void registerServices()
    {
      base.registerServices();
      _manager = _serviceLocator.GetService<IBackendNotificationManager>();
    }

    protected override void ProcessData(T data)
    {
      _data = data;
      Id = _data.Id;
    }

    public override void Close()
    {
      SetFetched();
      base.Close();
    }

    protected virtual void SetFetched()
    {
      _manager.SetNotificationFetched(Id);
    }
  }
}
