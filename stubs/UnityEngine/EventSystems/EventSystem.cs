// Stand-in for Unity's UnityEngine.EventSystems: the pointer and drag handler interfaces, PointerEventData and
// EventSystem. Taps and drags come from the Host (Host.Click, Host.Drag): each event goes to the nearest object, from
// the one tapped up through its parents, that has an active and enabled handler for it, as ExecuteEvents does.
using System;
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

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current
        {
            get { return FindObjectOfType<EventSystem>(); }
        }
    }

    internal static class Pointer
    {
        // A tap on the object: pointer down, up and click.
        internal static void Click(GameObject go)
        {
            var data = new PointerEventData(EventSystem.current) { position = ScreenPosition(go) };
            Input.mousePosition = data.position;
            Input.Press(KeyCode.Mouse0);
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        // A press on the object moved by (dx, dy) pixels, then released: no click follows a drag.
        internal static void Drag(GameObject go, float dx, float dy)
        {
            var data = new PointerEventData(EventSystem.current) { position = ScreenPosition(go) };
            Input.mousePosition = data.position;
            Input.Press(KeyCode.Mouse0);
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            data.delta = new Vector2(dx, dy);
            data.position += data.delta;
            Input.mousePosition = data.position;
            Send<IDragHandler>(go, h => h.OnDrag(data));
            data.delta = Vector2.zero;
            Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        }

        // The centre of a UI object on the screen; the screen's centre for anything else.
        static Vector2 ScreenPosition(GameObject go)
        {
            if (go.transform is RectTransform rt)
            {
                var r = rt.rect;
                return RectTransformUtility.WorldToScreen(rt, rt.TransformPoint(new Vector3(r.center.x, r.center.y, 0f)));
            }
            return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        }

        static void Send<T>(GameObject go, Action<T> handle) where T : class, IEventSystemHandler
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToArray();
                if (handlers.Length > 0)
                {
                    foreach (var h in handlers)
                    {
                        try
                        {
                            handle(h as T);
                        }
                        catch (Exception e)
                        {
                            Lifecycle.Log(e);
                        }
                    }
                    return;
                }
            }
        }
    }
}
