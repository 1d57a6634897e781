/*
 * Moves the waypoint along z to 30% of the room depth from the jail origin, keeping x and y, then
 * stores the point one unit above it as the morning search head position.
 */
using UnityEngine;
using Jalvafen;

public class JailWaypoint : MonoBehaviour
{
    void Start()
    {
        Vector3 sizeRoom = JailWallManager.roomSizeWithHeight;
        Vector3 originPos = JailWallManager.origin;

        transform.position = new Vector3(transform.position.x, transform.position.y, originPos.z + 0.3f * sizeRoom.z);

        GameSystemScript.Instance.morningSearchHead = transform.position + Vector3.up;
    }
}
