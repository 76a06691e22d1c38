using System.Reflection;

namespace GalsaNia.Quatatia.Helper
{
    /// <summary>
    /// Reflection helpers.
    /// </summary>
    public static class Reflection
    {
        /// <summary>
        /// Copies the value of every public instance property that the target's type can write
        /// from the source to the target. Properties the source's type lacks, indexers and
        /// read-only properties are left alone.
        /// </summary>
        public static void CopyProperties(object source, object target)
        {
            if (source == null || target == null)
            {
                return;
            }

            var sourceType = source.GetType();
            foreach (var targetProperty in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!targetProperty.CanWrite || targetProperty.GetIndexParameters().Length > 0)
                {
                    continue;
                }

                var sourceProperty = sourceType.GetProperty(targetProperty.Name, BindingFlags.Public | BindingFlags.Instance);
                if (sourceProperty == null || !sourceProperty.CanRead || sourceProperty.GetIndexParameters().Length > 0
                    || !targetProperty.PropertyType.IsAssignableFrom(sourceProperty.PropertyType))
                {
                    continue;
                }

                targetProperty.SetValue(target, sourceProperty.GetValue(source, null), null);
            }
        }
    }
}
