/*
 * A test component that stores StaticReturn.DoThing results: pub on Start and on each Space press,
 * and pubDO when StaticReturn calls back into DoDoThing on its first use.
 */
using UnityEngine;
using UnityEngine.Events;

public class ReturnTesting : MonoBehaviour
{
    public string pub;

    public string pubDO;


    private void Start()
    {
        pub = StaticReturn.DoThing("mdr");
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            pub = StaticReturn.DoThing("mdr");
        }
    }

    public void DoDoThing()
    {
        pubDO = StaticReturn.DoThing("lol");
    }
}
