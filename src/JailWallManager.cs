using UnityEngine;

// The cell the player plays in: a box of roomSize centred on this object, its floor at this object's height.
// Saved positions are stored as (position - origin) / roomSizeWithHeight.
public class JailWallManager : MonoBehaviour
{
    public static Vector3 roomSizeWithHeight;
    public static Vector3 origin;
    public static Vector3 center;
    public static Vector3 centerTutoland;

    [SerializeField]
    Vector3 roomSize = new Vector3(3f, 2.5f, 3f);

    public void Init()
    {
        roomSizeWithHeight = roomSize;
        origin = transform.position - new Vector3(roomSize.x * 0.5f, 0f, roomSize.z * 0.5f);
        center = transform.position + Vector3.up * (roomSize.y * 0.5f);

        // The tutorial room is the same cell raised by the tutorial height.
        float tutorialHeight = GameSystemScript.Instance != null ? GameSystemScript.Instance.TutorialHeight : 40f;
        centerTutoland = center + Vector3.up * tutorialHeight;
    }
}
