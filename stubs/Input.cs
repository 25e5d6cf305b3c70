// Stand-in for UnityEngine's Input and Camera: the example and the tests set the axes held, the
// buttons down this frame and the mouse position, given in world units.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly Dictionary<string, float> axes = new();
        public static readonly HashSet<string> buttons = new();

        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position) => new(position.x, position.y, 0);
    }
}
