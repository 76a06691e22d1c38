namespace Newtonsoft.Json.ObservableSupport
{
  /// <summary>Represents the method that handles the <see cref="E:Newtonsoft.Json.ObservableSupport.INotifyCollectionChanged.CollectionChanged" /> event.</summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">A <see cref="T:Newtonsoft.Json.ObservableSupport.NotifyCollectionChangedEventArgs" /> that contains the event data.</param>
  public delegate void NotifyCollectionChangedEventHandler(
    object sender,
    NotifyCollectionChangedEventArgs e);
}
