using UnityEngine;

namespace ElnoTor.Core
{
    /// <summary>
    /// The framework's log. Its members are delegates, so callers may call them directly or through
    /// ?.Invoke; Enable turns the plain and formatted logs on or off, errors are always written.
    /// </summary>
    public static class SArLog
    {
        public delegate void SArLogDelegate(object message);
        public delegate void SArLogFormatDelegate(string format, params object[] args);

        static readonly SArLogDelegate none = delegate { };
        static readonly SArLogFormatDelegate noneFormat = delegate { };

        public static SArLogDelegate Log = Debug.Log;
        public static SArLogDelegate LogError = Debug.LogError;
        public static SArLogFormatDelegate LogFormat = Debug.LogFormat;

        static bool enable = true;

        public static bool Enable
        {
            get { return enable; }
            set
            {
                enable = value;
                Log = value ? (SArLogDelegate)Debug.Log : none;
                LogFormat = value ? (SArLogFormatDelegate)Debug.LogFormat : noneFormat;
            }
        }
    }

    /// <summary>
    /// "text".Log(): writes the text to the framework's log.
    /// </summary>
    public static class SArLogExtend
    {
        public static void Log(this string message)
        {
            SArLog.Log(message);
        }
    }
}
