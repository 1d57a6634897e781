using UnityEngine;

public class StaticReturn : MonoBehaviour
{
    private static int count;

    private static ReturnTesting aa;

    void Awake()
    {
        aa = GetComponent<ReturnTesting>();
    }
    
    public static string DoThing(string s)
    {
        if(count == 0)
        {
            count++;
            aa.DoDoThing();
        }

        return s;
    }
}
