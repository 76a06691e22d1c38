using System;
using System.Text;

namespace GalsaNia.Core.Util
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Type, message and stack trace of the exception, then the same for each inner exception,
        /// each introduced by a "---> " line.
        /// </summary>
        public static string GetFormatted(this Exception exception)
        {
            var builder = new StringBuilder();
            Exception current = exception;
            while (current != null)
            {
                if (current != exception)
                {
                    builder.AppendLine();
                    builder.Append("---> ");
                }
                builder.Append(current.GetType().FullName).Append(": ").Append(current.Message);
                if (!string.IsNullOrEmpty(current.StackTrace))
                {
                    builder.AppendLine();
                    builder.Append(current.StackTrace);
                }
                current = current.InnerException;
            }
            return builder.ToString();
        }
    }
}
