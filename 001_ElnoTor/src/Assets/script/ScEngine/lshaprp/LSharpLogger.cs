using CLRSharp;
using CybeVan.Core.Tool;

namespace Assets.script.ScEngine.lshaprp {
    /// <summary>
    /// Maps L# log levels onto CybeVanLogger. Warnings go through the plain Log channel.
    /// </summary>
    public class LSharpLogger : ICLRSharp_Logger {
        public void Log(string str) {
            CybeVanLogger.Log(str);
        }

        public void Log_Error(string str) {
            CybeVanLogger.LogError(str);
        }

        public void Log_Warning(string str) {
            CybeVanLogger.Log(str);
        }
    }
}
