/*
 * Moves an NPC node by node along a PathInfo from PathsManager.levelPaths. StartPath aims at node
 * 0, and each node's trigger calls GoToNextNode to aim at the next one until the list runs out and
 * Stop brakes. nextNode marks which node's trigger may advance the agent. ForceStop and Resume,
 * hooked to tutorial begin and end, halt and restart the NavMeshAgent without changing the path
 * index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PathfindingAgent : MonoBehaviour
{
    public int currentPathID;
    internal PathNode nextNode;

    public PathInfo debugPath;

    internal PathInfo currentPath { get { return PathsManager.Instance.levelPaths[currentPathID]; } }

    /// <summary>
    /// Index of the node to aim for on the next advance; StartPath leaves it at 1.
    /// </summary>
    public int destNode = 0;
    public bool isArrived;
    public bool isMoving;

    internal NavMeshAgent agent;

    void Start()
    {
        GameSystemScript.Instance.OnTutorialBegin.AddListener(ForceStop);
        GameSystemScript.Instance.OnTutorialEnd.AddListener(Resume);
    }

    public void StartPath(int pathID)
    {
        currentPathID = pathID;
        debugPath = currentPath;
        destNode = 0;
        // Braking stays off between nodes so the agent does not slow at each waypoint. Stop and
        // ForceStop switch it back on.
        agent.autoBraking = false;
        nextNode = currentPath.nodesTransforms[destNode].GetComponent<PathNode>();
        GoTo(nextNode.transform.position);
        destNode++;
        isArrived = false;
        isMoving = true;
    }

    public void GoTo(Vector3 pos)
    {
        // Off the mesh the destination is silently skipped.
        if (agent.isOnNavMesh)
            agent.SetDestination(pos);
    }

    public void GoToNextNode()
    {
        if (currentPath == null)
        {
            return;
        }

        agent.autoBraking = false;

        if (destNode < currentPath.nodesTransforms.Count)
        {
            nextNode = currentPath.nodesTransforms[destNode].GetComponent<PathNode>();
            GoTo(nextNode.transform.position);
            destNode++;
        }
        else
            Stop();
    }

    public void ForceStop()
    {
        if(!agent.isOnNavMesh)
        {
            return;
        }

        agent.autoBraking = true;
        agent.isStopped = true;
        isMoving = false;
    }

    public void Resume()
    {
        if (!agent.isOnNavMesh)
        {
            return;
        }

        agent.autoBraking = false;
        agent.isStopped = false;
        isMoving = true;
    }

    public void Stop()
    {
        agent.autoBraking = true;

        // Only within 0.1 units is the agent stopped and isMoving cleared. Farther away, braking
        // is on and the agent still walks to its last node.
        float remainingDistance = agent.remainingDistance;
        if (remainingDistance < 0.1f)
        {
            agent.isStopped = true;
            isMoving = false;
            Debug.Log("path ended");
        }
    }

    /// <summary>
    /// Turns on the horizontal plane toward the main camera for the given number of seconds, easing
    /// by a factor of 4 × deltaTime each frame.
    /// </summary>
    public IEnumerator LookAtPlayer(float time)
    {
        GameObject head = GameObject.FindGameObjectWithTag("MainCamera");

        while(time > 0.0f)
        {
            Vector3 dir = head.transform.position - transform.position;
            dir.y = 0;

            Quaternion rot = Quaternion.LookRotation(dir, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, rot, 4.0f * Time.deltaTime);

            time -= Time.deltaTime;

            yield return null;
        }
    }

    public IEnumerator LookToDir(Transform dir)
    {
        // Loops until the facing is within about 0.8° of dir.forward, since the cosine of that
        // angle is 0.9999.
        while (Vector3.Dot(transform.forward.normalized, dir.forward) < 0.9999f)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, dir.rotation, 4.0f * Time.deltaTime);
            
            yield return null;
        }
    }
}
