// Reports of unexpected exceptions.
using System;
using System.Globalization;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Reports unexpected exceptions. There is no mail server: the report goes to the trace
    /// listeners and to the standard error.
    /// </summary>
    public static class CatLogManager
    {
        /// <summary>Reports an exception.</summary>
        public static void SendMail(Exception ex)
        {
            SendMail(ex, null);
        }

        /// <summary>Reports an exception with a text saying where it happened.</summary>
        public static void SendMail(Exception ex, string message)
        {
            string report = string.IsNullOrEmpty(message)
                ? string.Format(CultureInfo.InvariantCulture, "SCM error: {0}", ex)
                : string.Format(CultureInfo.InvariantCulture, "SCM error: {0}{1}{2}", message, Environment.NewLine, ex);
            System.Diagnostics.Trace.WriteLine(report);
            Console.Error.WriteLine(report);
        }
    }
}
