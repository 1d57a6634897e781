/*
 * Both overrides do exactly what Meuble does, so an Oven behaves like any Meuble.
 */
using UnityEngine;

public class Oven : Meuble
{
    public override void unactiveJoinedObject()
    {
        foreach(GameObject go in JoinedObject)
        {
            go.SetActive(false);
        }
    }

    public override void rotationAndJoinManagement()
    {
        base.rotationAndJoinManagement();
    }
}
