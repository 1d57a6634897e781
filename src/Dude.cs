/*
 * Prisoner NPC that wanders without end, picking navmesh points around its cell centre or around a
 * random Single path node, limited to customAreaMask.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using DG.Tweening;

public class Dude : NPC
{
    public float wanderDist;
    public float wanderDelay;
    public bool inCell;
    public DudeCell dudeCell;

    /// <summary>
    /// Does not call the base method; it only clears the cell flag, so a reused dude starts out
    /// free.
    /// </summary>
    public override void ShutDown()
    {
        inCell = false;
    }

    public override void Setup()
    {
        base.Setup();
    }

    public override void ApplyType(DudeInfo info)
    {
        base.ApplyType(info);
        RandomVoice(Gender.Male);
        currentStatus = TalkStatus.Mumbling;
        wanderDist = info.wanderDist;
        wanderDelay = info.wanderDelay;
    }

    public void Wander()
    {
        StartCoroutine(WanderLoop(wanderDelay));
    }

    /// <summary>
    /// Each pass targets a new point and then waits; with a delay of 6, the wait is 3 to 6 seconds
    /// before the next pass.
    /// </summary>
    public IEnumerator WanderLoop(float delay)
    {
        yield return null;

        Vector3 sourcePos = (inCell ? dudeCell.transform.position : FindPathNode());
        Vector3 targetPos = RandNavMeshPos(sourcePos, wanderDist);
        pathfinding.GoTo(targetPos);
        yield return new WaitForSeconds(Random.Range(delay / 2, delay));
        StartCoroutine(WanderLoop(delay));
    }

    public Vector3 RandNavMeshPos(Vector3 source, float dist)
    {
        // Picks a random point in a disc of radius dist on the horizontal plane, then takes the
        // nearest navmesh point within dist on the allowed areas.
        Vector2 onCircle = Random.insideUnitCircle * dist;
        NavMeshHit hit;
        NavMesh.SamplePosition(source + new Vector3(onCircle.x, 0, onCircle.y), out hit, dist, customAreaMask);
        return hit.position;
    }

    Vector3 FindPathNode()
    {
        Transform[] predefinedNodes = PathsManager.Instance.FindNodes(PathNode.NodeType.Single);
        return predefinedNodes[Random.Range(0, predefinedNodes.Length)].position;
    }
}
