namespace Newtonsoft.Json.ObservableSupport
{
  /// <summary>
  /// Represents the method that will handle the <see cref="E:Newtonsoft.Json.ObservableSupport.INotifyPropertyChanging.PropertyChanging" /> event of an object that derives from the <see cref="T:Newtonsoft.Json.ObservableSupport.INotifyPropertyChanging" /> interface.
  /// </summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">A <see cref="T:Newtonsoft.Json.ObservableSupport.PropertyChangingEventArgs" /> that contains the event data.</param>
  public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
