/*
 * Receives UI drop events on this object and logs them. When a dragged object is present, it
 * passes this object and the dragged one to an optional callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class cDrop : MonoBehaviour,IDropHandler
{
    public delegate void Drop(GameObject drop, GameObject drag);

    public Drop CallbackDrop;

    // Use this for initialization
    void Start ()
    {
    
    }

    public void OnDrop(PointerEventData data)
    {
        Debug.Log("OnDrop:" + data.position.x + ":" + data.position.y);
        // With no dragged object, only the drop position is logged.
        if (data.pointerDrag != null)
        {
            Debug.Log("Dropped object was: " + data.pointerDrag);
            if(CallbackDrop != null) CallbackDrop(gameObject,data.pointerDrag);
        }
    }
}
