/*
 * Parameterless delegate that returns a value typed as plain object.
 */
namespace Newtonsoft.Json.Utilities
{
  public delegate object D1();
}
