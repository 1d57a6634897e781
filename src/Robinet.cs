/*
 * Tap piece: after the base places the attached parts, the first part's RessourceFlow gets
 * BaseRotation, the absolute difference between the piece's yaw and BaseY. Example: yaw 270 and
 * BaseY 0 give 270. JoinedObject[0] must carry a RessourceFlow.
 */
using UnityEngine;

public class Robinet : Meuble
{
    public override void unactiveJoinedObject()
    {
        foreach (GameObject go in JoinedObject)
        {
            go.SetActive(false);
        }
    }

    public override void rotationAndJoinManagement()
    {
        base.rotationAndJoinManagement();
        JoinedObject[0].GetComponent<RessourceFlow>().BaseRotation = Mathf.Abs(transform.rotation.eulerAngles.y - BaseY);
    }

    public override void rotationAndJoinManagement(Vector3[] position, Vector3[] rotation)
    {
        base.rotationAndJoinManagement(position, rotation);
        JoinedObject[0].GetComponent<RessourceFlow>().BaseRotation = Mathf.Abs(transform.rotation.eulerAngles.y - BaseY);
    }
}
