/*
 * DoThing returns its argument. Only on the first call does it call back into ReturnTesting, and
 * that nested DoThing call returns at once because count is already 1.
 */
using UnityEngine;

public class StaticReturn : MonoBehaviour
{
    private static int count;

    private static ReturnTesting returnTesting;

    void Awake()
    {
        // This has to run before any DoThing call, since the first call uses this reference.
        returnTesting = GetComponent<ReturnTesting>();
    }
    
    public static string DoThing(string s)
    {
        if(count == 0)
        {
            count++;
            returnTesting.DoDoThing();
        }

        return s;
    }
}
