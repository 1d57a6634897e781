using NewtonVR;
using UnityEngine;

// The highlight of a recipe box: shown while a hand hovers the box. TriggerBoxScript gives it its highlight
// object and reads isShow.
public class HighlightRecipe : HighlightManager
{
    NVRInteractableItem item;

    private void LateUpdate()
    {
        if (item == null)
            item = GetComponent<NVRInteractableItem>();
        if (item != null && item.HoveringHand != null)
            show();
    }
}
