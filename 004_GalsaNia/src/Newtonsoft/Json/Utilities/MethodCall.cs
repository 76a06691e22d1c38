/*
 * Delegate that invokes a member on a target with variable arguments and returns TResult.
 */
namespace Newtonsoft.Json.Utilities
{
  internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
