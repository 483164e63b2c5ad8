// Stand-in for Unity's UnityEngine.EventSystems (event system, pointer data, drag handlers): no input module.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        [SerializeField] int _dragThreshold = 10;
        public int pixelDragThreshold { get => _dragThreshold; set => _dragThreshold = value; }
    }

    public class PointerEventData
    {
        /// <summary>
        /// The event system argument is ignored in this stub, whereas Unity's event data keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
        public GameObject pointerEnter { get; set; }
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
