/*
 * Creates and removes UI elements through PoolingManager in the UIElements cluster, defaulting to
 * identity rotation and this object's position.
 */
using UnityEngine;

public class UISpawnerManager : MonoBehaviour
{
    public static UISpawnerManager Instance;

    /// <summary>
    /// Instance is set only when this is called, not in Awake; a duplicate destroys its GameObject.
    /// </summary>
    public void Initialize()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public GameObject Spawn(GameObject element, Vector3 position, Quaternion rotation)
    {
        return PoolingManager.Create(element, position, rotation, Clusters.UIElements);
    }

    public GameObject Spawn(GameObject element, Vector3 position)
    {
        return PoolingManager.Create(element, position, Quaternion.identity, Clusters.UIElements);
    }

    public GameObject Spawn(GameObject element)
    {
        return PoolingManager.Create(element, transform.position, Quaternion.identity, Clusters.UIElements);
    }

    public void Despawn(GameObject element)
    {
        PoolingManager.Delete(element, Clusters.UIElements);
    }

    public void WarmUI(int buyButtonsCount, int objWrapperCount, int repWrapperCount)
    {
        
    }
}
