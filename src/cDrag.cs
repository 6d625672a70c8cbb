/*
 * Forwards drag and drag-end pointer events on this object to optional delegates, passing the
 * object and the pointer's screen position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class cDrag : MonoBehaviour ,IDragHandler,IEndDragHandler
{
    public Drag CallbackDrag;
    
    public Drag CallbackDragEnd;

    public delegate void Drag(GameObject obj, Vector2 position);

	// Use this for initialization
	void Start ()
    {
	
	}
    
	public void OnDrag(PointerEventData eventData)
    {
        // Each callback is skipped while unassigned.
        if (CallbackDrag != null) CallbackDrag(gameObject, eventData.position);
	}
    
    public void OnEndDrag(PointerEventData eventData)
    {
        if (CallbackDragEnd != null) CallbackDragEnd(gameObject, eventData.position);
    }
}
