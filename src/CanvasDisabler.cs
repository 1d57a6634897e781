/*
 * Hides this object and refreshes the tablet's main help hint.
 */
using UnityEngine;

public class CanvasDisabler : MonoBehaviour {
	
	public void disableMe () {
        gameObject.SetActive(false);
        TabletManager.Instance.mainHelpHint.RefreshHint();
    }
}
