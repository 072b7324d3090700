// Stand-in for UnityEngine.Input (Unity engine): the pointer that the host presses and releases; no gyroscope.
namespace UnityEngine
{
    public static class Input
    {
        static bool s_held, s_down, s_up;
        public static Vector3 mousePosition { get; private set; }
        public static Gyroscope gyro { get { return new Gyroscope(); } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }

        /// The stand-in's own: a finger touches (true) or leaves (false) the screen at a point, for this frame.
        public static void SetPointer(bool held, Vector2 position)
        {
            mousePosition = new Vector3(position.x, position.y, 0f);
            if (held && !s_held) s_down = true;
            if (!held && s_held) s_up = true;
            s_held = held;
        }
        internal static void EndFrame() { s_down = s_up = false; }
        internal static void Reset() { s_held = s_down = s_up = false; mousePosition = Vector3.zero; }
    }

    public class Gyroscope
    {
        public Vector3 rotationRate { get { return Vector3.zero; } }
    }
}
