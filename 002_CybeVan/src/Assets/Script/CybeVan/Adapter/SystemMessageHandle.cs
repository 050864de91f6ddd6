/*
 * Routes messages between game code and one registered platform adapter: incoming adapter messages
 * are raised on two events, and outgoing messages and the package path go through the adapter.
 * RegAdapter must run first; until then SendMessage does nothing and PackagePath returns null.
 */
using System;

namespace Assets.Script.CybeVan.Adapter
{
    public static class SystemMessageHandle
    {
        private static ISystemAdapter adapter;

        public static event RevMessageDelegate OnRevMessageBase;
        public static event Action<int, string, object> OnRevMessage;

        public static void RegAdapter(ISystemAdapter regAdapter)
        {
            adapter = regAdapter;
            // Wires the adapter's incoming messages to onRevMessage.
            adapter.RevSystemMessage = onRevMessage;
        }

        public static void ResetAssetBundler()
        {
            global::CybeVan.Core.AssetBundleDownNew.InitComponent();
            global::CybeVan.Track.TrackResultCache.Init();
        }

        /// <summary>
        /// Each event gets a different payload: OnRevMessage gets the code, string and args, and
        /// OnRevMessageBase gets the code with data.
        /// </summary>
        private static void onRevMessage(int i, string s, object args, string data)
        {
            if (OnRevMessage != null)
            {
                OnRevMessage(i, s, args);
            }

            if (OnRevMessageBase != null)
                OnRevMessageBase(i, data);
        }

        public delegate void RevMessageDelegate(int i, string message);

        public static void SendMessage(string message)
        {
            if (adapter != null) adapter.SendSystemMessage(message);
        }

        public static string PackagePath
        {
            get
            {
                if (adapter == null) return null;
                return adapter.PackagePath;
            }
        }
    }
}
