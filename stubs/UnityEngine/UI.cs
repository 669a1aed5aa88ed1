// Stand-in for the game engine's UI system: events and listeners, buttons, texts, images, input
// fields, the event system's selection and pointer handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// UI events keep inspector-time and run-time listeners in separate lists and fire both through
    /// Engine.Guard. EventSystem.Click stands in for a pointer click: it checks that the object is
    /// active and interactable, calls the pointer handlers, then selects the object.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// Listeners added while a scene is built stand for the inspector's wiring: they are copied by
    /// Instantiate with their targets remapped. Listeners added at run time are not copied.
    /// </summary>
    public abstract class UnityEventBase : IRemappable
    {
        internal List<Delegate> persistent = new List<Delegate>();
        internal List<Delegate> runtime = new List<Delegate>();

        protected void Add(Delegate d) { if (Engine.Building) persistent.Add(d); else runtime.Add(d); }
        protected void Remove(Delegate d) { persistent.Remove(d); runtime.Remove(d); }
        public void RemoveAllListeners() { runtime.Clear(); }
        public int GetPersistentEventCount() { return persistent.Count; }

        protected void Fire(params object[] args)
        {
            foreach (var d in persistent.Concat(runtime).ToList()) Engine.Guard(() => d.DynamicInvoke(args));
        }

        object IRemappable.Remap(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var d in persistent)
            {
                object target;
                if (d.Target != null && map.TryGetValue(d.Target, out target)) copy.persistent.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
                else copy.persistent.Add(d);
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Fire(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Fire(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerPress;
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;
        [NonSerialized] GameObject selected;
        [NonSerialized] int selectedFrame;

        public static EventSystem current { get { return currentSystem; } set { currentSystem = value; } }
        public GameObject currentSelectedGameObject { get { return selected; } }
        /// <summary>
        /// Only records the object and the frame here; Unity also sends deselect and select events
        /// to the old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject go) { selected = go; selectedFrame = Time.frameCount; }
        public void SetSelectedGameObject(GameObject go, BaseEventData data) { SetSelectedGameObject(go); }
        /// <summary>An input field selected during a frame takes focus at that frame's end, as the engine activates it late.</summary>
        internal bool HasFocus(GameObject go) { return selected == go && selectedFrame < Time.frameCount; }

        void OnEnable() { if (currentSystem == null) currentSystem = this; }
        void OnDisable() { if (currentSystem == this) currentSystem = null; }

        /// <summary>The host's click: pointer down, pointer up, then the button's onClick.</summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var selectable = go.GetComponent<UnityEngine.UI.Selectable>();
            if (selectable != null && (!selectable.IsInteractable() || !selectable.enabled)) return false;
            var data = new PointerEventData { pointerPress = go };
            foreach (var h in go.GetComponents<IPointerDownHandler>()) Engine.Guard(() => h.OnPointerDown(data));
            foreach (var h in go.GetComponents<IPointerUpHandler>()) Engine.Guard(() => h.OnPointerUp(data));
            foreach (var h in go.GetComponents<IPointerClickHandler>()) Engine.Guard(() => h.OnPointerClick(data));
            if (current != null && selectable != null) current.SetSelectedGameObject(go);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class MaskableGraphic : Graphic { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        /// <summary>
        /// Reads only the field here; Unity also takes enclosing canvas groups into account.
        /// </summary>
        public bool IsInteractable() { return interactable; }
        public void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Invokes onClick for any event data, without Unity's checks for the left button and an
        /// active, interactable button; Click makes the active and interactable checks before it
        /// gets here.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public enum ContentType { Standard, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin }

        [NonSerialized] string value = "";
        public Text textComponent;
        public Graphic placeholder;
        public int characterLimit;
        public ContentType contentType;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return value; }
            set
            {
                var v = value ?? "";
                if (this.value == v) return;
                this.value = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        public bool isFocused { get { return EventSystem.current != null && EventSystem.current.HasFocus(gameObject); } }
        public void ActivateInputField() { Select(); }
        /// <summary>
        /// This method and MoveTextEnd do nothing here: focus stays with the event system's
        /// selection and there is no caret, whereas Unity's calls stop editing and move the caret
        /// to the end.
        /// </summary>
        public void DeactivateInputField() { }
        public void MoveTextEnd(bool shift) { }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public Vector2 normalizedPosition;
        public float verticalNormalizedPosition = 1f;
    }
}
