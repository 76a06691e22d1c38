using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace GalsaNia.Core.Util
{
    /// <summary>
    /// Turns a name from the server data into a T: an enum member by name (ignoring case unless
    /// told otherwise), or for a class such as GameEntityType, through its conversion operator
    /// from string, which matches exactly. An unknown name throws.
    /// </summary>
    public static class EnumConverter<T>
    {
        public static T Convert(string value, bool ignoreCase = true)
        {
            Type type = typeof(T);
            if (type.IsEnum)
            {
                return (T)Enum.Parse(type, value, ignoreCase);
            }

            MethodInfo conversion = type
                .GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(each => (each.Name == "op_Explicit" || each.Name == "op_Implicit")
                    && each.ReturnType == type
                    && each.GetParameters().Length == 1
                    && each.GetParameters()[0].ParameterType == typeof(string));

            if (conversion == null)
                throw new InvalidCastException("Cannot convert a string to " + type.FullName);

            try
            {
                return (T)conversion.Invoke(null, new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
