/*
 * Switches a furniture item between a boxed form and a placed form, and drives a hover highlight
 * with a hand hint. FindHighlight must run first to cache the child objects. ShowSprite and
 * HideSprite choose which highlight object Update toggles. Callers must call show() every frame
 * while hovering, because Update clears the request each frame.
 */
using UnityEngine;
using NewtonVR;

public class HighlightMeuble : MonoBehaviour
{

    GameObject highlight, highlightBox, highlightMeuble, greenHighlight, sprite, Boite, Colliders;
    /// <summary>
    /// All cached by FindHighlight and null until it runs.
    /// </summary>
    Transform Graph;

    /// <summary>
    /// Local position of the green highlight's parent, which MoveGHL reapplies along the rotated
    /// axes.
    /// </summary>
    Vector3 offset;

    NVRHand hand;

    internal NVRInteractableItem obj;

    /// <summary>
    /// showing is a one-frame request; isShow is the state currently displayed.
    /// </summary>
    bool showing, isShow;

    private void Update()
    {
        // Stays null until ShowSprite or HideSprite picks a highlight.
        if (highlight == null)
            return;
        if (!isShow && showing)
        {
            highlight.gameObject.SetActive(true);
            if (!GameSystemScript.Instance.nightTime && !obj.IsAttached)
            {
                // Kept so the hide branch clears the hint on the same hand even if the hovering
                // hand changes.
                hand = obj.HoveringHand;
                HintManager.One.ShowHint(hand, GameTextManager.Instance.GetHint(16), HintAnim.Thumb, false);
            }
            isShow = true;
        }
        if (isShow && !showing)
        {
            highlight.gameObject.SetActive(false);
            if (!GameSystemScript.Instance.nightTime && !obj.IsAttached)
            {
                HintManager.One.HideHint(hand);
            }
            isShow = false;
        }
        // The highlight turns off one frame after show() stops being called.
        showing = false;
    }

    public void FindHighlight()
    {

        Graph = transform.Find("Graph");
        highlightBox = transform.Find("Box").Find("HighlightBox").gameObject;
        for(int j = 0; j < Graph.childCount; j++)
        {
            // If two children share a name, the later one overwrites the earlier.
            if(Graph.GetChild(j).gameObject.name == "HighlightMeuble")
                highlightMeuble = Graph.GetChild(j).gameObject;
            else if(Graph.GetChild(j).gameObject.name == "GreenHL")
                greenHighlight = Graph.GetChild(j).gameObject;
            else if(Graph.GetChild(j).gameObject.name == "Sprite")
                sprite = Graph.GetChild(j).gameObject;
        }
        Boite = transform.Find("Box").gameObject;
        Colliders = transform.Find("Colliders").gameObject;

        offset = greenHighlight.transform.parent.localPosition;

        highlightBox.SetActive(false);
        highlightMeuble.SetActive(false);
    }

    public void HideGreenHl()
    {
        greenHighlight.SetActive(false);
    }

    public void ShowGreenHl()
    {
        greenHighlight.SetActive(true);
    }

    public void ShowSprite()
    {
        highlight = highlightMeuble;
        highlightBox.SetActive(false);
        sprite.SetActive(true);
        greenHighlight.SetActive(false);
        Colliders.SetActive(true);
        Boite.SetActive(false);
        obj.UpdateColliders();
        // Snaps the body to the pose of Box's parent.
        obj.Rigidbody.position = Boite.transform.parent.position;
        obj.Rigidbody.rotation = Boite.transform.parent.rotation;
    }
    public void HideSprite()
    {
        highlight = highlightBox;
        highlightMeuble.SetActive(false);
        sprite.SetActive(false);
        greenHighlight.SetActive(false);
        Colliders.SetActive(false);
        Boite.SetActive(true);
        obj.UpdateColliders();
        Boite.transform.localPosition = Vector3.zero;
        if(obj.AttachedHand != null)
            transform.position = obj.AttachedHand.transform.position;

    }

    public void MoveGHL(Vector3 pos, float y, float z=0)
    {
        greenHighlight.transform.rotation = Quaternion.Euler(new Vector3(0, y, z));
        // Example: offset (0,0,1) and y=90 turn forward into +X, so the highlight sits one unit
        // along +X from pos.
        greenHighlight.transform.position = pos + greenHighlight.transform.forward * offset.z + greenHighlight.transform.right*offset.x + greenHighlight.transform.up*offset.y;
    }

    public void show()
    {
        // At night no request is set, so Update hides a shown highlight.
        if (!GameSystemScript.Instance.nightTime)
            showing = true;
    }
}

public class CollisionInfo
{
    public string TargetTag, colliderName;
    public bool NeedTrigger, WIT, Colliding;
    public bool IsColliding;
    public Rigidbody rb;
    public Ressource r;
}
