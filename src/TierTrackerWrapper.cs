/*
 * A tier marker that shows or hides its filled image; Reset, overriding SpawnableObject, returns
 * it to unfilled, and each setter only toggles when the state differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class TierTrackerWrapper : SpawnableObject
{
    public Image filled;
    public override void Reset()
    {
        this.SetUnfilled();
    }

	public void SetUnfilled()
	{
        if (this.filled.gameObject.activeInHierarchy)
            this.filled.gameObject.SetActive(false);
    }

    public void SetFilled()
    {
        if (!this.filled.gameObject.activeInHierarchy)
            this.filled.gameObject.SetActive(true);
    }
}
