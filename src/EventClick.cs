/*
 * Passes each pointer event on to its own serialized UnityEvent, so handlers can be wired up in
 * the Inspector. A pointer down first calls setPause(true) on the Player's TouchManager and only
 * then runs onDown.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class EventClick : MonoBehaviour,IPointerClickHandler,IPointerDownHandler,IPointerEnterHandler,IPointerUpHandler,IPointerExitHandler
{
	TouchManager touchManager;

		[SerializeField]
		private UnityEvent onClick = new UnityEvent ();
		[SerializeField]
		private UnityEvent onDown = new UnityEvent ();
		[SerializeField]
		private UnityEvent onEnter = new UnityEvent ();
		[SerializeField]
		private UnityEvent onUp = new UnityEvent ();
		[SerializeField]
		private UnityEvent onExit = new UnityEvent ();

	// Use this for initialization
	void Start ()
	{
		// At Start, an object tagged Player with a TouchManager must exist, or touchManager is
		// left unset for OnPointerDown.
		touchManager = GameObject.FindWithTag ("Player").GetComponent<TouchManager>();
	}

	public void OnPointerClick(PointerEventData eventData) {
		onClick.Invoke ();
	}
	public void OnPointerDown(PointerEventData eventData) {
		// The pause is set before the onDown listeners run, so they see the paused state.
		touchManager.setPause (true);
		onDown.Invoke ();
	}
	public void OnPointerEnter(PointerEventData eventData) {
		onEnter.Invoke ();
	}
	public void OnPointerUp(PointerEventData eventData) {
		onUp.Invoke ();
	}
	public void OnPointerExit(PointerEventData eventData) {
		onExit.Invoke ();
	}
}
