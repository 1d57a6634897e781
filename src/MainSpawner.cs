/*
 * Selects the spawn anchor for the current mode and opens or closes the jail spawner's animation
 * around spawn events. Init must run before any spawn event, because it caches the Animator found
 * on or above jailSpawnAnchor and subscribes the open and close handlers to MainSpawnerManager.
 */
using UnityEngine;

public class MainSpawner : MonoBehaviour
{
    [SerializeField] Transform jailSpawnAnchor = null;
    [SerializeField] Transform tutorialSpawnAnchor = null;

    private Animator jailSpawnAnimator;

    public Transform Anchor
    {
        get
        {
            // In tutorial mode the tutorial anchor is returned, but the animations still play on
            // the jail spawner.
            return GameSystemScript.Instance.isTutorial ? tutorialSpawnAnchor : jailSpawnAnchor;
        }
    }

    public void Init()
    {
        jailSpawnAnimator = jailSpawnAnchor.GetComponentInParent<Animator>();
        MainSpawnerManager.Instance.OnSpawningObject += OpenSpawner;
        MainSpawnerManager.Instance.OnFinishedSpawningObject += CloseSpawner;
        // The end of a single spawn and the end of a mass spawn both send the Close trigger.
        MainSpawnerManager.Instance.OnFinishedMassSpawning += CloseSpawner;
    }

    private void OpenSpawner()
    {
        jailSpawnAnimator.SetTrigger("Open");
    }

    private void CloseSpawner()
    {
        jailSpawnAnimator.SetTrigger("Close");
    }
}
