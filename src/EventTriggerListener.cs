/*
 * Passes Unity EventSystem pointer and selection callbacks on to public delegate fields. Each call
 * gives the GameObject the listener sits on and, for pointer events, the event data. Get returns
 * the listener already on an object or adds one, so repeated calls share one component and its
 * delegates. A delegate left null is skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerListener : EventTrigger 
{
	public delegate void VoidDelegate(GameObject go);
	/// <summary>
	/// Used for click, down, up and drag, so handlers can read things such as the pointer position.
	/// </summary>
	public delegate void PointerDelegate(GameObject go, PointerEventData eventData);

	public PointerDelegate onClick;
	public PointerDelegate onDown;
	public VoidDelegate onEnter;
	public VoidDelegate onExit;
	public PointerDelegate onUp;
	public VoidDelegate onSelect;
	public VoidDelegate onUpdateSelect;
	public PointerDelegate onDrag;

	public static EventTriggerListener Get( GameObject go )
	{
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		// Adding the component only when it is absent keeps one listener per object; assigning a
		// delegate with = replaces the handler set before.
		if(listener == null) listener = go.AddComponent<EventTriggerListener>();
		return listener;
	}

	public override void OnPointerClick( PointerEventData eventData )
	{
		if(onClick != null) onClick(gameObject, eventData);
	}

	public override void OnPointerDown( PointerEventData eventData )
	{
		if(onDown != null) onDown(gameObject, eventData);
	}

	public override void OnPointerEnter( PointerEventData eventData )
	{
		if(onEnter != null) onEnter(gameObject);
	}

	public override void OnPointerExit( PointerEventData eventData )
	{
		if(onExit != null) onExit(gameObject);
	}

	public override void OnPointerUp( PointerEventData eventData )
	{
		if(onUp != null) onUp(gameObject, eventData);
	}

	public override void OnSelect( BaseEventData eventData )
	{
		if(onSelect != null) onSelect(gameObject);
	}

	public override void OnUpdateSelected( BaseEventData eventData )
	{
		// The EventSystem calls this each frame while the object is selected.
		if (onUpdateSelect != null) onUpdateSelect(gameObject);
	}

	public override void OnDrag( PointerEventData eventData )
	{
		if(onDrag != null) onDrag(gameObject, eventData);
	}
}
