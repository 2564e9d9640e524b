// Small replacement for the vendor's logging and utility library "InfoTracker", which is not
// part of the first commit: log lines go to System.Diagnostics.Trace, enum descriptions come
// from their DescriptionAttribute. Only the members the program calls are here.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;

namespace InfoTracker
{
    public static class CAVerDebug
    {
        public static void Log(string format, params object[] args)
        {
            string line = (args == null || args.Length == 0) ? format : String.Format(format, args);
            Trace.WriteLine(String.Format("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, System.Threading.Thread.CurrentThread.ManagedThreadId, line));
        }
    }

    public static class EnumHelper
    {
        /// <summary>The [Description] text of an enum value, or its name when it has none.</summary>
        public static string GetDescription(this Enum value)
        {
            if (value == null)
                return String.Empty;
            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name);
            if (field == null)
                return name;
            DescriptionAttribute attr = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attr == null ? name : attr.Description;
        }

        /// <summary>The same text as GetDescription; callers show it and compare it (e.g. "RTMP").</summary>
        public static string GetEnumDescription(Enum value)
        {
            return GetDescription(value);
        }
    }

    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
