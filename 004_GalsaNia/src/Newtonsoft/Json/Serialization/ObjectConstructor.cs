namespace Newtonsoft.Json.Serialization
{
  /// <summary>Represents a method that constructs an object.</summary>
  /// <typeparam name="T">The object type.</typeparam>
  public delegate object ObjectConstructor<T>(params object[] args);
}
