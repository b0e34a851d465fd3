// Stand-in for the game engine's UI, events and event system (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): graphics that take taps, buttons, the raycaster and pointer events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() => calls.ToList().ForEach(c => c());
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);

        /// <summary>Sends the event to the target's own active handlers; true when there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            // Exceptions from a handler are not caught here, so one throwing handler stops the
            // rest and reaches the caller; Unity's Execute catches and logs each one.
            var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.live).ToList();
            handlers.ForEach(h => functor(h, eventData));
            return handlers.Count > 0;
        }

        /// <summary>Sends the event to the first object, from the root up its parents, that handles it.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root.transform; !(t is null); t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;

        public void SetNativeSize()
        {
            if (!(sprite is null)) ((RectTransform)transform).sizeDelta = sprite.rect.size;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        /// <summary>
        /// This gives whatever Image sits on the same object, where Unity's Selectable gives its
        /// target graphic as an Image.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Any click invokes onClick here, where Unity's Button first needs the left button and an
        /// active, interactable button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }

    public class GraphicRaycaster : UIBehaviour
    {
        /// <summary>
        /// Every active graphic below this one whose raycastTarget is on, whose rect holds the point and whose
        /// raycast filters agree; the topmost (drawn last) first.
        /// </summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = gameObject.Tree().Where(g => g.activeInHierarchy && g.GetComponents<Graphic>().Any(x => x.live && x.raycastTarget)
                    && ((RectTransform)g.transform).rect.Contains(g.transform.InverseTransformPoint(eventData.position))
                    && g.GetComponents<ICanvasRaycastFilter>().All(f => f.IsRaycastLocationValid(eventData.position, null)))
                .Select(g => new RaycastResult { gameObject = g }).Reverse();
            resultAppendList.AddRange(hits);
        }
    }
}
