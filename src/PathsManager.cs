/*
 * Holds the level's paths and a lookup of scene PathNodes by NodeType. Awake sets the static
 * Instance and builds the cache from the PathNodes present at that moment, so nodes added later
 * are not in it. entrance, shortcut and jailCell return the first node of their type in the scene
 * search's order, or null with a warning.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PathInfo
{
    public string name;
    public int pathID;
    public List<Transform> nodesTransforms;

    [HideInInspector]
    public List<PathNode> nodes;
}

public class PathsManager : MonoBehaviour
{
    public static PathsManager Instance;
    public PathInfo[] levelPaths;

    public Transform entrance
    {
        get { return FindNode(PathNode.NodeType.Entrance); }
    }

    public Transform shortcut
    {
        get { return FindNode(PathNode.NodeType.Shortcut); }
    }

    public Transform jailCell
    {
        get { return FindNode(PathNode.NodeType.Cell); }
    }

    void Awake()
    {
        Instance = this;
        CacheNodes();
    }

    private Dictionary<PathNode.NodeType, Transform[]> nodeCache;

    // Iterates through the scene [PathNode]s to map [Type]s to arrays of [Transform]s for quicker lookup.
    private void CacheNodes()
    {
        Dictionary<PathNode.NodeType, List<Transform>> nodesByType = new Dictionary<PathNode.NodeType, List<Transform>>();

        // make an array out of PathNode Type
        PathNode[] allNodes = FindObjectsOfType<PathNode>();

        // iterate for each node
        foreach (var node in allNodes)
        {
            // sort by type
            List<Transform> nodeOfType;
            if(nodesByType.TryGetValue(node.currentNodeType, out nodeOfType))
            {
                nodeOfType.Add(node.transform);
            }
            else
            {
                nodeOfType = new List<Transform>();
                nodeOfType.Add(node.transform);
                nodesByType.Add(node.currentNodeType, nodeOfType);
            }
        }

        // Reusing and clearing the dictionary lets CacheNodes run again without keeping stale
        // entries.
        if(this.nodeCache == null)
        {
            this.nodeCache = new Dictionary<PathNode.NodeType, Transform[]>();
        }
        else
        {
            this.nodeCache.Clear();
        }

        foreach (var item in nodesByType.Keys)
        {
            this.nodeCache.Add(item, nodesByType[item].ToArray());
        }       
    }

    private Transform FindNode(PathNode.NodeType nodeType)
    {
        var transforms = FindNodes(nodeType);
        if (transforms != null && transforms.Length > 0)
        {
            // just return the first
            return transforms[0];
        }
        Debug.LogWarningFormat("Could not find any node of type {0}", nodeType);
        return null;
    }

    public Transform[] FindNodes(PathNode.NodeType nodeType)
    {
        // Returns null both before Awake has run and for a type with no nodes, so callers must
        // check for null.
        if (this.nodeCache == null)
        {
            Debug.LogError("Called find nodes before the cache was initialized");
            return null;
        }

        Transform[] nodes;
        if (this.nodeCache.TryGetValue(nodeType, out nodes))
        {
            return nodes;
        }
        else
        {
            return null;
        }
    }
}
