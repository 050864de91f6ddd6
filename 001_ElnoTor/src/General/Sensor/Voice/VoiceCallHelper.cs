/*
 * Wraps a Java voice class through Unity's Android JNI types, so C# can drive it on Android. The
 * Java class and the current Unity activity are each looked up on first use and kept in static
 * fields. InitVoice and OpenVoice pass that activity as their first Java argument. The other
 * methods pass no arguments to Java.
 */
using UnityEngine;

namespace General.Sensor.Voice
{
    /// <summary>
    /// Each internal method forwards to the Java static method of the same name and returns its
    /// result unchanged.
    /// </summary>
    public static class VoiceCallHelper
    {
        /// <summary>
        /// Holds the Java class handle, created on the first BindClass access and reused
        /// afterwards.
        /// </summary>
        private static AndroidJavaClass bindClass;
        private static AndroidJavaObject content=null;
        private static AndroidJavaObject Content
        {
            get {
                // The activity is read from UnityPlayer's static currentActivity field only once,
                // then the cached reference serves every later call.
                if (content == null)
                {
                    AndroidJavaClass nowClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    content = nowClass.GetStatic<AndroidJavaObject>("currentActivity");
                }
                return content;
            }
        }
        private static AndroidJavaClass BindClass
        {
            get {
                if (bindClass == null)
                {
                    bindClass = new AndroidJavaClass("com.cymerio.voice.SARVoice");
                
                }
                return bindClass;
            }
        }

        
        internal static int InitVoice()
        {
            // Passes the activity as the context argument, and the int status from Java comes back
            // as is.
            return BindClass.CallStatic<int>("InitVoice", Content);
        }
        
         internal static int OpenVoice(string  keyword)
        {
            // The keyword is marshalled as a Java string after the activity argument.
            return BindClass.CallStatic<int>("OpenVoice", Content, keyword);
        }
         internal static string GetResult()
        {
            return BindClass.CallStatic<string>("GetResult");
        }
         internal static int StopVoice()
        {
            return BindClass.CallStatic<int>("StopVoice");
        }
         internal static int CloseVoice()
        {
            return BindClass.CallStatic<int>("CloseVoice");
        }

         internal static int RunState()
        {
            return BindClass.CallStatic<int>("RunState");
        }

         internal static int InitState()
        {
            return BindClass.CallStatic<int>("InitState");
        }
    }

}
