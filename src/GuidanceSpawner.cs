/*
 * Spawns pooled guidance effects: an arrow billboard at a given point, and a helper that starts at
 * the player and is set up toward a target. When a helper reports its destruction, a coroutine
 * waits helperDelay seconds and spawns another one toward targetFaery. This repeats until
 * stopFaeryHelper sets _jobdone.
 */
using System.Collections;
using System.Collections.Generic;
using NewtonVR;
using UnityEngine;
using UnityEngine.Events;

public class GuidanceSpawner : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one kept.
    /// </summary>
    public static GuidanceSpawner Instance;

    public GameObject faeryBobby;

    public GameObject arrowFeedback;

    private GameObject _targetFaery;

    private bool _jobdone;

    public float helperDelay = 10f;

    public GameObject targetFaery
    {
        get { return _targetFaery; }
        set { _targetFaery = value; }
    }

    private void Awake()
    {
        Instance = this;
    }
    
    public BillboardUI SpawnArrowHelper(Vector3 pos)
    {
        return PoolingManager.Create(arrowFeedback, pos, Quaternion.identity, Clusters.Particle).GetComponent<BillboardUI>();
    }

    /// <summary>
    /// Subscribing startFaeryHelper to the helper's destroy event keeps the cycle going. Later
    /// helpers aim at targetFaery, not at this Target argument.
    /// </summary>
    public void spawnFaeryHelper(GameObject Target)
    {
        GameObject fairy = PoolingManager.Create(faeryBobby, NVRPlayer.Instance.transform.position, Quaternion.identity, Clusters.Particle);
        FaeryBobbyComponent fb = fairy.GetComponent<FaeryBobbyComponent>();
        fb.Setup(Target.transform.position);
        fb.OnHelperDestroy.AddListener(startFaeryHelper);
    }

    public void startFaeryHelper()
    {
        StartCoroutine(helperLoop());
    }

    public void stopFaeryHelper()
    {
        _jobdone = true;
    }

    /// <summary>
    /// _jobdone is read only after the wait, so stopping during the delay still prevents the next
    /// spawn.
    /// </summary>
    IEnumerator helperLoop()
    {
        yield return new WaitForSeconds(helperDelay);
        if (!_jobdone)
        {
            spawnFaeryHelper(_targetFaery);
        }
    }
}
