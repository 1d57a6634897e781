/*
 * Both overrides do exactly what Meuble does, so a Cabinet behaves like any Meuble.
 */
using UnityEngine;
public class Cabinet : Meuble
{
    public override void unactiveJoinedObject()
    {
        foreach(GameObject go in JoinedObject) {
            go.SetActive(false);
        }
    }

    public override void rotationAndJoinManagement()
    {
        base.rotationAndJoinManagement();
    }
}
