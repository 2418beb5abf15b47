/*
 * Forwards pointer presses and releases on a UI element to two UnityEvents set in the inspector,
 * and does so in edit mode as well.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class ButtonTween : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	[SerializeField]
	private UnityEvent _eventOnPointerDown = new UnityEvent();

	/// <summary>
	/// Returns the same serialized instance, so listeners added from code run together with the
	/// ones set in the inspector.
	/// </summary>
	public UnityEvent EventOnPointerDown {
		get {
			return _eventOnPointerDown;
		}
	}

	[SerializeField]
	private UnityEvent _eventOnPointerUp = new UnityEvent();
	
	public UnityEvent EventOnPointerUp {
		get {
			return _eventOnPointerUp;
		}
	}

	public void OnPointerDown(PointerEventData eventData) {
		if (_eventOnPointerDown != null) {
			_eventOnPointerDown.Invoke();
		}
	}

	public void OnPointerUp(PointerEventData eventData) {
		if (_eventOnPointerUp != null) {
			_eventOnPointerUp.Invoke();
		}
	}
	
}
