namespace Newtonsoft.Json.ObservableSupport
{
  /// <summary>Represents a method that handles the <see cref="E:Newtonsoft.Json.ObservableSupport.INotifyAddingNew.AddingNew" /> event.</summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">A <see cref="T:Newtonsoft.Json.ObservableSupport.AddingNewEventArgs" /> that contains the event data.</param>
  public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);
}
