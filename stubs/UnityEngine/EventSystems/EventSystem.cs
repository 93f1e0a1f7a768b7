// Stand-in for Unity's UnityEngine.EventSystems: the pointer and drag handler interfaces, PointerEventData, RaycastResult
// and EventSystem. Taps and drags come from the Host (Host.Click, Host.Drag): each event goes to the nearest object, from
// the one tapped up through its parents, that has an active and enabled handler for it, as ExecuteEvents does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current
        {
            get { return FindObjectOfType<EventSystem>(); }
        }

        // The UI objects with an enabled Graphic under the point, the one in front first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.AddRange(Pointer.Under(eventData.position).Select(go => new RaycastResult { gameObject = go }));
        }
    }

    internal static class Pointer
    {
        // The frames a drag lasts: the finger moves a step each frame and then lets go.
        const int DragFrames = 25;

        // A tap: pointer down, up and click.
        internal static void Click(GameObject go)
        {
            var data = Press(ref go);
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        // A press moved by (dx, dy) pixels over DragFrames frames, then released: no click follows a drag.
        internal static void Drag(GameObject go, float dx, float dy)
        {
            var data = Press(ref go);
            Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            data.delta = new Vector2(dx, dy) / DragFrames;
            for (int i = 0; i < DragFrames; i++)
            {
                data.position += data.delta;
                Input.mousePosition = data.position;
                Send<IDragHandler>(go, h => h.OnDrag(data));
                Host.Frame();
            }
            data.delta = Vector2.zero;
            Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        }

        // A UI object is pressed at its centre, another object that takes pointer events itself at the screen's centre.
        // Anything else is pressed where the camera shows it, and the press goes to the UI object in front there that
        // takes pointer events, if any, as Unity's raycasters would send it.
        static PointerEventData Press(ref GameObject go)
        {
            var data = new PointerEventData(EventSystem.current) { position = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f) };
            if (go.transform is RectTransform rt)
            {
                var r = rt.rect;
                data.position = RectTransformUtility.WorldToScreen(rt, rt.TransformPoint(new Vector3(r.center.x, r.center.y, 0f)));
            }
            else if (!Handles(go) && Camera.main is Camera camera)
            {
                data.position = camera.WorldToScreenPoint(go.transform.position);
                go = Under(data.position).FirstOrDefault(Handles) ?? go;
            }
            Input.mousePosition = data.position;
            Input.Press(KeyCode.Mouse0);
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            return data;
        }

        static bool Handles(GameObject go)
        {
            return Handlers<IEventSystemHandler>(go).Length > 0;
        }

        internal static IEnumerable<GameObject> Under(Vector2 screenPoint)
        {
            return Object.FindObjectsOfType<UI.Graphic>().Where(g => g.enabled && g.rectTransform != null
                && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, screenPoint)).Select(g => g.gameObject).Reverse();
        }

        static void Send<T>(GameObject go, Action<T> handle) where T : class, IEventSystemHandler
        {
            foreach (var h in Handlers<T>(go))
            {
                try
                {
                    handle(h);
                }
                catch (Exception e)
                {
                    Lifecycle.Log(e);
                }
            }
        }

        // The active and enabled handlers of the nearest object, from this one up through its parents, that has any.
        static T[] Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToArray();
                if (handlers.Length > 0)
                {
                    return handlers;
                }
            }
            return Array.Empty<T>();
        }
    }
}
