// Stand-in for Unity's Canvas, CanvasGroup, CanvasRenderer, TextAnchor, ICanvasRaycastFilter and RectTransformUtility. A root object
// holding UI is a screen-space canvas: the screen's centre (640, 360) is where the root sits, one unit a pixel.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public sealed class CanvasRenderer : Component
    {
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var local = rect.InverseTransformPoint(ScreenToWorld(rect, screenPoint));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, null, out Vector2 local);
            return rect.rect.Contains(local);
        }

        // Where a point of a UI object lies on the screen, and back.
        internal static Vector2 WorldToScreen(Transform t, Vector3 world)
        {
            var root = t.root.position;
            return new Vector2(world.x - root.x + Screen.width * 0.5f, world.y - root.y + Screen.height * 0.5f);
        }

        static Vector3 ScreenToWorld(Transform t, Vector2 screen)
        {
            var root = t.root.position;
            return new Vector3(screen.x + root.x - Screen.width * 0.5f, screen.y + root.y - Screen.height * 0.5f, t.position.z);
        }
    }
}
