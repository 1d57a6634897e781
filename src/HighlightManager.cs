using UnityEngine;

// Shows the object's highlight while a hand hovers it: the hover code calls show() every frame.
public class HighlightManager : MonoBehaviour
{
    public GameObject highlight;
    public bool isShow;

    bool showing;

    private void Update()
    {
        if (highlight == null)
            return;
        if (showing != isShow)
        {
            highlight.SetActive(showing);
            isShow = showing;
        }
        showing = false;
    }

    public void FindHighlight()
    {
        Transform found = transform.Find("Highlight");
        if (found == null)
            found = transform.Find("Graph/Highlight");
        if (found == null)
            return;
        highlight = found.gameObject;
        highlight.SetActive(false);
        isShow = false;
    }

    public void show()
    {
        showing = true;
    }
}
