/*
 * A trigger waypoint that steers NPCs along the level's paths. When an NPC's collider enters, the
 * node acts by its NodeType: it advances the agent, reroutes or pauses guards, hands over to the
 * NPC's cell action, or at the entrance marks entry or returns the NPC to CrowdManager. Nodes
 * other than Entrance act only for an NPC whose pathfinding.nextNode is this node.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class PathNode : MonoBehaviour
{
    public enum NodeType
    {
        Entrance,
        Single,
        Switch,
        Pause,
        Cell,
        Shortcut
    }

    /// <summary>
    /// Indices into PathsManager.levelPaths; a Switch node picks one of them uniformly.
    /// </summary>
    public int[] possiblePathsIDs;

    public NodeType currentNodeType;

    Transform secondaryNode;

    void Start()
    {
        // The child named secondaryNode, which Pause and Cell nodes activate and pass to the NPC.
        secondaryNode = transform.Find("secondaryNode");
    }

    void SwitchAgentPath(PathfindingAgent agent)
    {
        int newPath = possiblePathsIDs[Random.Range(0, possiblePathsIDs.Length)];
        agent.StartPath(newPath);
    }

    void OnTriggerEnter(Collider other)
    {
        // get NPC script
        NPC myNPC = other.GetComponentInParent<NPC>();

        if (myNPC == null)
        {
            return;
        }

        if (myNPC != null)
        {
            // A Shortcut marks the NPC as entered even when it is not the NPC's target, so its
            // next Entrance pass returns it to CrowdManager.
            if (currentNodeType == NodeType.Shortcut && !myNPC.hasEntered)
            {
                myNPC.hasEntered = true;
            }
        }

        if (currentNodeType != NodeType.Entrance && myNPC.pathfinding.nextNode != this)
        {
            return;
        }

        switch(currentNodeType)
        {
            case NodeType.Entrance:
                if(!myNPC.hasEntered)
                {
                    myNPC.hasEntered = true;
                }
                else
                {
                    CrowdManager.Instance.TakeBackNPC(myNPC);
                }

                break;

            case NodeType.Single:

                myNPC.pathfinding.GoToNextNode();

                break;

            case NodeType.Switch:

                // Only colliders tagged Garde are rerouted; other NPCs stop advancing at a Switch
                // node.
                if (other.CompareTag("Garde"))
                {
                    SwitchAgentPath(myNPC.pathfinding);
                }

                break;

            case NodeType.Pause:

                if (other.CompareTag("Garde"))
                {
                    secondaryNode.gameObject.SetActive(true);

                    // Pauses with probability pauseProb; with 0.3, about 3 guards in 10 pause and
                    // the rest walk on.
                    if (Random.value < CrowdManager.Instance.pauseProb)
                    {
                        StartCoroutine(myNPC.GetComponent<Garde>().Pause(secondaryNode));
                    }
                    else
                    {
                        myNPC.pathfinding.GoToNextNode();
                    }
                }
                else
                {
                    myNPC.pathfinding.GoToNextNode();
                }

                break;

            case NodeType.Cell:

                secondaryNode.gameObject.SetActive(true);
                myNPC.JailCellAction(secondaryNode);

                break;

            default:

                myNPC.pathfinding.GoToNextNode();
                break;
        }
    }    
}
