// Stand-in for the Unity engine's immediate-mode GUI (OnGUI, GUI, GUILayout): nothing is drawn; a button
// answers true in the OnGUI call of the frame in which a tap is released on it. GUI coordinates start at
// the top left of the screen (the player's tap coordinates at the bottom left).
namespace UnityEngine
{
    public static partial class GUI
    {
        internal static bool Clicked(Rect r) { return Input.GetMouseButtonUp(0) && r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)); }
        public static bool Button(Rect position, string text) { return Clicked(position); }
        public static void Box(Rect position, string text) { }
    }

    public sealed partial class GUILayoutOption { internal float? height; }

    /// <summary>Automatic layout: the elements of one OnGUI call stand one under another from the top left,
    /// 4 px apart, as wide as the screen less those 4 px on each side, 20 px high unless a height is asked.</summary>
    public static partial class GUILayout
    {
        const float Margin = 4, LineHeight = 20;
        static float y;
        internal static void Begin() { y = 0; }
        static Rect Next(GUILayoutOption[] options)
        {
            float h = LineHeight;
            foreach (GUILayoutOption o in options) if (o.height.HasValue) h = o.height.Value;
            Rect r = new Rect(Margin, y + Margin, Screen.width - 2 * Margin, h);
            y += Margin + h;
            return r;
        }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(Next(options)); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption { height = height }; }
    }

    public static partial class Engine
    {
        /// <summary>OnGUI of every active behaviour once a frame, after LateUpdate, each with its own layout.</summary>
        static void OnGUIPass()
        {
            foreach (Behaviour b in ActiveBehaviours()) if (b.isActiveAndEnabled && !pendingStart.Contains(b as MonoBehaviour)) { GUILayout.Begin(); Call(b, "OnGUI"); }
        }
    }
}
