/*
 * Every frame, shows DealerDatabase.balanceTransaction as an absolute count with a background
 * colour and a localized explanation. A negative balance uses devoirDeLargent and menu entry 0, a
 * positive one uses gagnerDeLargent and entry 1, and zero uses gagnerDeLargent with entry 2.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIDisplayTradeValue : MonoBehaviour {

    private TextMeshProUGUI textNumberWanted;
    private TextMeshProUGUI textExplanation;
    private Image backgroundImage;
    public Color devoirDeLargent;
    public Color gagnerDeLargent;



    // Use this for initialization
    void Start()
    {
        // The lookups expect children named TextValue and TextEx, plus a ColorPiece under the
        // first child; a missing name throws NullReferenceException.
        textNumberWanted = transform.Find("TextValue").GetComponent<TextMeshProUGUI>();
        textExplanation = transform.Find("TextEx").GetComponent<TextMeshProUGUI>();
        backgroundImage = transform.GetChild(0).Find("ColorPiece").GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if(DealerDatabase.Instance.balanceTransaction < 0)
        {
            // Only the absolute value is shown: -15 becomes "X 15", and the colour and text carry
            // the sign.
            textNumberWanted.text = "X " + Mathf.Abs(DealerDatabase.Instance.balanceTransaction).ToString();
            backgroundImage.color = devoirDeLargent;
            textExplanation.text = GameTextManager.Instance.GetTabletMenuEntry(0);
        }
        else if(DealerDatabase.Instance.balanceTransaction > 0)
        {
            textNumberWanted.text = "X " + Mathf.Abs(DealerDatabase.Instance.balanceTransaction).ToString();
            backgroundImage.color = gagnerDeLargent;
            textExplanation.text = GameTextManager.Instance.GetTabletMenuEntry(1);
        }
        else
        {
            textNumberWanted.text = "X " + Mathf.Abs(DealerDatabase.Instance.balanceTransaction).ToString();
            backgroundImage.color = gagnerDeLargent;
            textExplanation.text = GameTextManager.Instance.GetTabletMenuEntry(2);
        }
    }
}
