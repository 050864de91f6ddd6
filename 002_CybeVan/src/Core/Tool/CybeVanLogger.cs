using UnityEngine;

namespace CybeVan.Core.Tool {
    /// <summary>
    /// The log of the CybeVan code: writes through Debug while Enable is set; Close ends it.
    /// </summary>
    public static class CybeVanLogger {
        public static bool Enable = true;

        public static void Log(object message) {
            if (Enable) Debug.Log(message);
        }

        public static void LogFormat(string format, params object[] args) {
            if (Enable) Debug.LogFormat(format, args);
        }

        public static void LogError(string message) {
            if (Enable) Debug.LogError(message);
        }

        public static void Close() {
            Enable = false;
        }
    }
}
