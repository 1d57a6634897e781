/*
 * Declares private trader fields and a spawn point that nothing here sets; Start is empty.
 */
using UnityEngine;

public class TraderManager : MonoBehaviour
{
    private GameObject mrTroc;
    private GameObject mrArcade;
    DealerTradeScript[] lesDealers;
    private Transform spawnPosition;
    private bool trigger = false;

    private void Start()
    {
    }
}
