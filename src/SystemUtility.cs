using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Threading;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Facts about the running process, thread and machine.
    /// </summary>
    [DebuggerNonUserCode]
    public static class SystemUtility
    {
        private static readonly ResourceManager ErrorResources = new ResourceManager("BrariVan.Utility.Common.Properties.ErrorResources", typeof(SystemUtility).Assembly);

        /// <summary>
        /// The culture of the current thread.
        /// </summary>
        public static CultureInfo CurrentCultureInfo
        {
            get { return Thread.CurrentThread.CurrentCulture; }
        }

        /// <summary>
        /// The managed id of the current thread.
        /// </summary>
        public static int CurrentThreadId
        {
            get { return Thread.CurrentThread.ManagedThreadId; }
        }

        public static string GetHostName()
        {
            return Dns.GetHostName();
        }

        /// <summary>
        /// The name of the assembly whose code called into Logging.
        /// </summary>
        public static string GetOriginatingAssemblyName()
        {
            MethodBase method = GetOriginatingMethod(LoggingConstants.DefaulOriginatorTraceDescriminator);
            return method == null ? String.Empty : method.DeclaringType.Assembly.GetName().Name;
        }

        /// <summary>
        /// The first calling method, as Type.Method, outside the namespaces that start with the
        /// discriminator; the empty string when the trace is not enabled.
        /// </summary>
        public static string GetOriginatingMethodName(bool isOriginatorTraceEnabled, string discriminator)
        {
            if (!isOriginatorTraceEnabled)
            {
                return String.Empty;
            }

            MethodBase method = GetOriginatingMethod(discriminator);
            return method == null ? String.Empty : method.DeclaringType.FullName + "." + method.Name;
        }

        private static MethodBase GetOriginatingMethod(string discriminator)
        {
            foreach (StackFrame frame in new StackTrace(false).GetFrames())
            {
                MethodBase method = frame.GetMethod();
                Type type = method == null ? null : method.DeclaringType;
                if (type == null || type == typeof(SystemUtility))
                {
                    continue;
                }
                if (ValueUtility.IsEmptyOrNullString(discriminator) || type.Namespace == null || !type.Namespace.StartsWith(discriminator))
                {
                    return method;
                }
            }
            return null;
        }

        /// <summary>
        /// True for a 32-bit process on a 64-bit operating system.
        /// </summary>
        public static bool IsWow64Process()
        {
            return Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;
        }

        /// <summary>
        /// The text stored under key in the library's error resources, or defaultText when there is
        /// none.
        /// </summary>
        public static string GetErrorResourceString(string key, string defaultText)
        {
            return ErrorResources.GetString(key) ?? defaultText;
        }
    }
}
