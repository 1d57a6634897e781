/*
 * Forwards the UI end-of-drag event to the OnDrag UnityEvent set in the Inspector, without passing
 * on the event data.
 */
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.EventSystems;

public class EndDragHandler : MonoBehaviour, IEndDragHandler
{
    public UnityEvent OnDrag;
    public void OnEndDrag(PointerEventData eventData)//Appelée lorsqu'on quitte le slider
    {
        OnDrag.Invoke();
    }
}
