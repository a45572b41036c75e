// Stands in for the Unity engine's UnityEngine.EventSystems: UIBehaviour and the pointer handler interfaces the Player
// calls on press/release.
namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour { }
	public class EventSystem : UIBehaviour { }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
	public class PointerEventData : BaseEventData { public PointerEventData(EventSystem eventSystem) : base(eventSystem) { } }
}
