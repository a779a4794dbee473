// Stand-in for Unity's UnityEngine.EventSystems: UI hit-testing under the pointer and the pointer
// events that Unity's standalone input module sends to the handler interfaces.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Hit-tests UI graphics under the mouse and, once per frame in Process, turns pointer movement
    /// and the three buttons into enter, exit, down, up, click, drag, select and deselect calls on
    /// the handler interfaces, keeping each button's press, click and drag targets between frames.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, while Unity keeps it on the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
        public InputButton button;
        public GameObject pointerEnter;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public bool dragging;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }
        readonly GameObject[] press = new GameObject[3];
        readonly GameObject[] click = new GameObject[3];
        readonly GameObject[] drag = new GameObject[3];
        List<GameObject> entered = new List<GameObject>();
        Vector2 lastPosition;

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this) current = null;
        }

        public bool IsPointerOverGameObject() => Hits(Input.mousePosition).Any();

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            raycastResults.AddRange(Hits(eventData.position).Select(g => new RaycastResult { gameObject = g, screenPosition = eventData.position }));
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            var data = new BaseEventData(this);
            if (currentSelectedGameObject != null) Execute<IDeselectHandler>(currentSelectedGameObject, h => h.OnDeselect(data));
            currentSelectedGameObject = selected;
            if (selected != null) Execute<ISelectHandler>(selected, h => h.OnSelect(data));
        }

        // Graphics under the point that take raycasts, topmost (drawn last) first.
        static IEnumerable<GameObject> Hits(Vector2 point) =>
            UI.Graphic.all.Where(g => g.raycastTarget && g.isActiveAndEnabled && !g.gameObject.InPrefab && ((RectTransform)g.transform).ScreenRect.Contains(point))
                .OrderByDescending(g => Order(g.transform), Comparer<List<int>>.Create(Compare))
                .Select(g => g.gameObject).ToList();

        static List<int> Order(Transform t)
        {
            var path = new List<int>();
            for (; t.parent != null; t = t.parent) path.Insert(0, t.parent.children.IndexOf(t));
            path.Insert(0, t.gameObject.GetInstanceOrder());
            return path;
        }

        static int Compare(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }

        public static GameObject GetEventHandler<T>(GameObject go) where T : IEventSystemHandler
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, System.Action<T> action) where T : IEventSystemHandler
        {
            if (go == null) return;
            foreach (var h in go.GetComponents<T>())
            {
                if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                try { action(h); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }

        static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go == null ? null : go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }

        // One pass of the input module, each frame.
        internal void Process()
        {
            Vector2 position = Input.mousePosition;
            var top = Hits(position).FirstOrDefault();
            var data = new PointerEventData(this) { position = position, delta = position - lastPosition, pointerEnter = top };

            var chain = Chain(top);
            foreach (var go in entered.Where(g => g != null && !chain.Contains(g)).ToList()) Execute<IPointerExitHandler>(go, h => h.OnPointerExit(data));
            foreach (var go in chain.Where(g => !entered.Contains(g)).ToList()) Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
            entered = chain;

            for (int b = 0; b < 3; b++)
            {
                data.button = (PointerEventData.InputButton)b;
                if (Input.GetMouseButtonDown(b))
                {
                    data.pressPosition = position;
                    var down = GetEventHandler<IPointerDownHandler>(top);
                    click[b] = GetEventHandler<IPointerClickHandler>(top);
                    press[b] = down ?? click[b];
                    drag[b] = GetEventHandler<IDragHandler>(top);
                    data.pointerPress = press[b];
                    Execute<IPointerDownHandler>(down, h => h.OnPointerDown(data));
                }
                else if (Input.GetMouseButton(b) && drag[b] != null && data.delta != Vector2.zero)
                {
                    data.pointerDrag = drag[b];
                    data.dragging = true;
                    Execute<IDragHandler>(drag[b], h => h.OnDrag(data));
                }
                if (Input.GetMouseButtonUp(b))
                {
                    data.pointerPress = press[b];
                    Execute<IPointerUpHandler>(press[b], h => h.OnPointerUp(data));
                    if (click[b] != null && GetEventHandler<IPointerClickHandler>(top) == click[b])
                        Execute<IPointerClickHandler>(click[b], h => h.OnPointerClick(data));
                    press[b] = click[b] = drag[b] = null;
                }
            }
            lastPosition = position;
        }
    }
}
