/*
 * Each frame sets the child label from DealerDatabase. It shows tablet entry 3 when nothing was
 * traded and the balance is not negative, entry 4 when something was traded with a non-negative
 * balance, and entry 5 when the balance is negative.
 */
using UnityEngine;
using TMPro;

public class CancelButtonTrack : MonoBehaviour {

    TextMeshProUGUI doneText;

	// Use this for initialization
	void Start () {
        doneText = GetComponentInChildren<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update () {
        if (DealerDatabase.Instance.valueTraded == 0 && DealerDatabase.Instance.balanceTransaction >= 0)
        {
            doneText.text =  GameTextManager.Instance.GetTabletMenuEntry(3);
        }
        else if(DealerDatabase.Instance.balanceTransaction >= 0)
        {
            doneText.text = GameTextManager.Instance.GetTabletMenuEntry(4);
        }
        else if (DealerDatabase.Instance.balanceTransaction < 0)
        {
            doneText.text = GameTextManager.Instance.GetTabletMenuEntry(5);
        }
    }
}
