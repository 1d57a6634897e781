/*
 * Manages a piece of furniture that is either a loose box or a placed piece, and moves it between
 * those two states. Initialize caches components, records where the attached parts rest and leaves
 * the first state choice to LateStart one frame later. SetToBox and SetToMeuble then switch
 * physics, sprite, colour and attached parts. While a hand holds a box, Update calls TestRaycast
 * every frame through checkSnapping to move a green preview, and through Snap to place the piece
 * when the secondary button is pressed. On a placed piece, holding the secondary button while
 * hovering turns it back into a box.
 */
using System.Collections;
using UnityEngine;
using NewtonVR;

public class Meuble : MonoBehaviour
{
    public string type;
    [HideInInspector] public uint ID;

    [HideInInspector] public Ressource res;
    protected NVRInteractableItem obj;
    protected NVRHand attachedHand;
    protected Rigidbody rb;
    protected RaycastHit _hit, _groundHit;
    protected HighlightMeuble HL;
    protected Vector3 feedbackPos;
    /// <summary>
    /// Yaw in degrees added to every snap rotation, before the wall or hand adjustment.
    /// </summary>
    public float BaseY;
    protected float y;
    /// <summary>
    /// isRight records whether the green preview is shown, so it is shown or hidden only on a
    /// change; wantToSnap enables the preview, is set by UnSnap and is cleared by Snap.
    /// </summary>
    protected bool isRight, wantToSnap;
    /// <summary>
    /// Height cap for placement outside the tutorial; see multiplyVector.
    /// </summary>
    protected float MaxHeight = 2.0f;
    [HideInInspector] public float rayLength = 5.0f;

    [HideInInspector] public Renderer[] rend;
    [HideInInspector] public Color color;
    public bool Grounded = false ;
    public string TagToSnap;

    public GameObject[] JoinedObject;
    /// <summary>
    /// Rest local position and rotation of each attached part, captured once in Initialize.
    /// </summary>
    protected Vector3[] JoinedObjectPosition;
    protected Quaternion[] JoinedObjectRotation;
    /// <summary>
    /// One-shot placement for attached parts: the next SetToMeuble uses these when they are
    /// non-empty, and the overload that reads them then empties them.
    /// </summary>
    [HideInInspector] public Vector3[] OveridedJoinedObjectPosition;
    [HideInInspector] public Vector3[] OveridedJoinedObjectRotation;

    public bool MeubleAtStart;
    [HideInInspector] public bool isBox;

    /// <summary>
    /// Seconds the secondary button has been held over a placed piece; boxing happens once this
    /// exceeds delayedBoxingTime.
    /// </summary>
    private float unsnapTimer = 0.0f;
    private float delayedBoxingTime = 0.1f;

    protected uint AudioFeedback;

    [HideInInspector] public bool initialized = false;

    public void Start()
    {
        if (!initialized)
        {
            Initialize();
        }
    }

    public void Initialize()
    {
        // Set first, so Start and checkSetting never run this again.
        initialized = true;

        HL = GetComponent<HighlightMeuble>();
        obj = GetComponent<NVRInteractableItem>();
        rb = GetComponent<Rigidbody>();
        res = GetComponent<Ressource>();
        // Requires a child Graph with a child Sprite; these renderers receive the core colour.
        rend = transform.Find("Graph").transform.Find("Sprite").GetComponentsInChildren<Renderer>();

        AudioFeedback = AkSoundEngine.GetIDFromString("Sfx_Furniture_Drop");

        obj.OnHovering.AddListener(OnHoveringHandler);
        HL.obj = obj;
        HL.FindHighlight();

        rb.isKinematic = true;

        // Captured before unactiveJoinedObject hides the parts, so the offsets are the ones
        // authored on the prefab.
        JoinedObjectPosition = new Vector3[JoinedObject.Length];
        JoinedObjectRotation = new Quaternion[JoinedObject.Length];

        for (int i = 0; i < JoinedObject.Length; i++)
        {
            JoinedObjectPosition[i] = JoinedObject[i].transform.localPosition;
            JoinedObjectRotation[i] = JoinedObject[i].transform.localRotation;
        }

        unactiveJoinedObject();
        StartCoroutine(LateStart());
    }

    void OnHoveringHandler()
    {
        // Boxing is disabled during night time.
        if (GameSystemScript.Instance.nightTime)
            return;

        NVRHand[] Hands = NVRPlayer.Instance.Hands;

        bool down = false;
        Vector3 collectingPosition = Vector3.zero;

        foreach (NVRHand hand in Hands)
        {
            // A hand counts only on a placed piece (Secondary is true) that it hovers, with the
            // secondary button held and the hold button not held; when several hands qualify, the
            // last one gives the drop position.
            if (obj.Secondary &&
                hand.CurrentlyHoveringOver.ContainsKey(obj) &&
                hand.SecondaryButtonPressed &&
                !hand.HoldButtonPressed)
            {
                down = true;
                collectingPosition = hand.transform.position;
            }
        }

        if(down)
        {
            // Example: at 60 frames per second the timer passes 0.1 s on about the seventh frame
            // of holding, and the piece then becomes a box at the hand's position.
            unsnapTimer += Time.deltaTime;
            if(unsnapTimer > delayedBoxingTime)
            {
                SetToBox();
                transform.position = collectingPosition;
            }
        }
        else
        {
            // Releasing the button or moving away restarts the count; after boxing, Secondary is
            // false, so the next hover also ends up here.
            unsnapTimer = 0.0f;
        }
    }

    /// <summary>
    /// Re-applies the box or placed state and hides attached parts; does nothing before Initialize
    /// has run.
    /// </summary>
    public void checkSetting()
    {
        if(initialized)
        {
            unactiveJoinedObject();
            setMeuble();
        }
    }

    public IEnumerator LateStart() // necessaire pour la creation d'objet depuis le pooling manager
    {
        yield return 0;
        setMeuble();
        // Example: ID 50 gives a scale of 1.005.
        transform.localScale = Vector3.one * (1 + ID * 0.0001f); // dirty hack pour la reduction de z-fighting
    }

    void setMeuble()
    {
        // MeubleAtStart decides whether a new piece starts placed at its current pose or starts as
        // a box.
        if (!MeubleAtStart)
        {
            SetToBox();
        }
        else
        {
            SetToMeuble(transform.position, transform.rotation);
        }
    }

    public virtual void LoadColor(uint seed)
    {
        // Example: seed 7 with a five-colour palette picks index 2. The colour shows only at the
        // next setCoreColor.
        color = GameSystemScript.Instance.palette[seed % GameSystemScript.Instance.palette.Length];
    }

    public void loadSeed(uint seed)
    {
        // Fetches Ressource itself so it also works before Initialize; the seed is flagged as
        // overridden.
        res = GetComponent<Ressource>();
        res.seed = seed;
        res.seedOverrided = true;
    }

    public void SetToMeuble(Vector3 t, Quaternion q)
    {
        // Secondary marks the piece as placed; OnHoveringHandler and UnSnap test it.
        obj.Secondary = true;
        rb.isKinematic = true;
        rb.useGravity = false;

        transform.position = t;
        transform.rotation = q;

        HL.ShowSprite();
        setCoreColor(rend);

        // Overridden positions, when present, are used once, because the overload empties them.
        if (OveridedJoinedObjectPosition.Length > 0)
        {
            rotationAndJoinManagement(OveridedJoinedObjectPosition, OveridedJoinedObjectRotation);
        }
        else
        {
            rotationAndJoinManagement();
        }

        isBox = false;

        NVRPlayer.DeregisterInteractable(obj, true);
    }

    public void SetToBox()
    {
        // Physics are switched on so the box falls under gravity.
        obj.Secondary = false;
        rb.isKinematic = false;
        rb.useGravity = true;

        HL.HideSprite();
        unactiveJoinedObject();

        isBox = true;
    }

    public virtual void unactiveJoinedObject()
    {
        foreach (GameObject go in JoinedObject)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Places each attached part at its rest offset, taken along the piece's own axes, then colours
    /// it and activates it.
    /// </summary>
    public virtual void rotationAndJoinManagement()
    {
        for (int i = 0; i < JoinedObject.Length; i++)
        {
            Renderer[] rend = JoinedObject[i].GetComponentsInChildren<Renderer>();
            setJointColor(rend);

            // Rotates the rest offset by the piece's orientation, ignoring scale. Example: offset
            // (0, 1, 0.5) on a piece at (2, 0, 3) facing +x gives (2.5, 1, 3).
            Vector3 pos = transform.position +
                transform.forward * JoinedObjectPosition[i].z +
                transform.right * JoinedObjectPosition[i].x +
                transform.up * JoinedObjectPosition[i].y;

            NVRConstrainedItem constraint = JoinedObject[i].GetComponent<NVRConstrainedItem>();
            if(constraint != null)
            {
                // The constraint receives the joint position before the part is moved there.
                constraint.setJoint(pos, transform.rotation, JoinedObjectPosition[i]);
            }

            JoinedObject[i].transform.position = pos;
            JoinedObject[i].transform.localRotation = JoinedObjectRotation[i];
            JoinedObject[i].SetActive(true);

            Rigidbody rb = JoinedObject[i].GetComponent<Rigidbody>();

            if (rb != null)
            {
                rb.mass = 10.0f;
                rb.angularDrag = 3.0f;
                rb.drag = 2.0f;
            }
        }
    }

    /// <summary>
    /// Places attached parts at the given positions and local Euler rotations, while constraints
    /// are still set from the rest offsets; both arrays must be at least as long as JoinedObject.
    /// </summary>
    public virtual void rotationAndJoinManagement(Vector3[] position, Vector3[] rotation)
    {
        for (int i = 0; i < JoinedObject.Length; i++)
        {
            Renderer[] rend = JoinedObject[i].GetComponentsInChildren<Renderer>();
            setJointColor(rend);

            Vector3 pos = transform.position +
                transform.forward * position[i].z +
                transform.right * position[i].x +
                transform.up * position[i].y;

            Vector3 posConstraint = transform.position +
                transform.forward * JoinedObjectPosition[i].z +
                transform.right * JoinedObjectPosition[i].x +
                transform.up * JoinedObjectPosition[i].y;

            NVRConstrainedItem constraint = JoinedObject[i].GetComponent<NVRConstrainedItem>();
            if (constraint != null)
            {
                constraint.setJoint(posConstraint, transform.rotation, JoinedObjectPosition[i]);
            }

            // The part is put at its rest place and activated first, then moved to the given pose.
            JoinedObject[i].transform.position = posConstraint;
            JoinedObject[i].transform.localRotation = JoinedObjectRotation[i];
            JoinedObject[i].SetActive(true);

            JoinedObject[i].transform.position = pos;
            JoinedObject[i].transform.localEulerAngles = rotation[i];

            Rigidbody rb = JoinedObject[i].GetComponent<Rigidbody>();

            if (rb != null)
            {
                rb.mass = 10.0f;
                rb.angularDrag = 3.0f;
                rb.drag = 2.0f;
            }
        }

        // Emptied so that later placements use the rest offsets again.
        OveridedJoinedObjectPosition = new Vector3[0];
        OveridedJoinedObjectRotation = new Vector3[0];
    }

    public virtual void setJointColor(Renderer[] renderers)
    {
        foreach (Renderer rend in renderers)
        {
            // Only renderers named Sprite, or sitting directly under an object named Sprite, take
            // the colour.
            if (rend.name == "Sprite" || (rend.transform.parent != null && rend.transform.parent.name == "Sprite"))
            {
                rend.material.color = color;
            }
        }
    }

    public virtual void setCoreColor(Renderer[] renderers)
    {
        foreach (Renderer rend in renderers)
        {
            // Every renderer passed in takes the colour; SetToMeuble passes the Graph/Sprite
            // renderers cached in rend.
            rend.material.color = color;
        }
    }

    void Update()
    {
        // Placement logic runs only while a hand holds the item; after release the preview is
        // hidden once.
        if (obj.AttachedHand != null)
        {
            if (!obj.AttachedHand.IsAiming)
            {
                obj.AttachedHand.showAim();
            }

            if (wantToSnap)
                checkSnapping();

            // A secondary button press places the piece whenever the ray finds a valid spot, even
            // without the preview.
            if (obj.AttachedHand.SecondaryButtonDown)
                Snap();

        }
        else if(isRight)
        {
            HL.HideGreenHl();
            isRight = false;
        }
    }

    public virtual void checkSnapping()
    {
        if (TestRaycast())
        {
            if (!isRight)
            {
                HL.ShowGreenHl();
                isRight = true;
            }

            y = BaseY;

            // On a tagged wall the hit normal sets the yaw. Example: with BaseY 0, normal (-1, 0,
            // 0) gives 90, normal (0, 0, 1) gives 180 and normal (0, 0, -1) keeps 0.
            if (TagToSnap != string.Empty)
            {
                if (_hit.normal.x < -0.5f)
                {
                    y += 90;
                }
                else if (_hit.normal.x > 0.5f)
                {
                    y -= 90;
                }
                else if (_hit.normal.z > 0.5f)
                {
                    y += 180;
                }
            }
            else
            {
                // On untagged surfaces the piece takes the hand's yaw plus BaseY.
                y += obj.AttachedHand.transform.eulerAngles.y;
            }

            HL.MoveGHL(feedbackPos, y, 0.0f);
        }
        else if (isRight)
        {
            HL.HideGreenHl();
            isRight = false;
        }
    }

    /// <summary>
    /// Uses the same rotation rules as checkSnapping; on success it releases the hand, plays the
    /// drop sound and places the piece.
    /// </summary>
    public virtual void Snap()
    {
        if (TestRaycast())
        {
            y = BaseY;
                       
            if(TagToSnap != string.Empty)
            {
                if (_hit.normal.x < -0.5f)
                {
                    y += 90;
                }
                else if (_hit.normal.x > 0.5f)
                {
                    y -= 90;
                }
                else if(_hit.normal.z > 0.5f)
                {
                    y += 180;
                }
            }
            else
            {
                y += obj.AttachedHand.transform.eulerAngles.y;
            }

            wantToSnap = false;
            obj.AttachedHand.EndInteraction(obj);
            AkSoundEngine._PostEvent(AudioFeedback, gameObject);

            SetToMeuble(feedbackPos, Quaternion.Euler(new Vector3(0, y, 0)));
        }
    }

    /// <summary>
    /// Arms the preview only for an item that is not placed.
    /// </summary>
    public void UnSnap()
    {
        if (!obj.Secondary)
        {
            wantToSnap = true;
            isRight = false;
        }
    }

    /// <summary>
    /// Casts from the holding hand along its pointing direction and builds feedbackPos from the
    /// hit. Returns false, leaving feedbackPos at zero, on a miss or on a surface without TagToSnap
    /// when one is set.
    /// </summary>
    protected bool TestRaycast()
    {
        feedbackPos = new Vector3();
        Vector3 origin = obj.AttachedHand.transform.position;

        if (Physics.Raycast(origin, obj.AttachedHand.transform.forward, out _hit, rayLength))
        {

            if (TagToSnap == string.Empty || _hit.transform.tag == TagToSnap)
            {
                // Horizontal part of the hit; the height is added below.
                feedbackPos = multiplyVector(_hit.point, new Vector3(1.0f, 0.0f, 1.0f));

                if (Grounded)
                {
                    // Grounded pieces sit on whatever lies below the hit. The down ray starts 0.1
                    // back along the aim ray so it begins off the hit surface, and when nothing is
                    // below, the player's height is used.
                    origin = _hit.point - obj.AttachedHand.transform.forward * 0.1f;
                    if(Physics.Raycast(origin, Vector3.down, out _groundHit, rayLength))
                    {
                        feedbackPos += multiplyVector(_groundHit.point, Vector3.up);
                    }
                    else
                    {
                        feedbackPos += multiplyVector(GameSystemScript.Player.transform.position, Vector3.up);
                    }
                }
                else
                {
                    // Otherwise the piece stays at the hit height, capped by multiplyVector.
                    feedbackPos += multiplyVector(_hit.point, Vector3.up);
                }

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Caps a.y, then multiplies component by component. Example outside the tutorial: a = (3, 5,
    /// 4) with b = (1, 0, 1) gives (3, 0, 4), and a = (0, 5, 0) with b = Vector3.up gives height 2.
    /// Tutorial resources are capped at MaxHeight + 40 instead.
    /// </summary>
    protected Vector3 multiplyVector(Vector3 a, Vector3 b)
    {
        if (a.y > MaxHeight && !res.tutorialResource)
        {
            a.y = MaxHeight;
        }
        else if (a.y > MaxHeight + 40.0f && res.tutorialResource)
        {
            a.y = MaxHeight + 40.0f;
        }

        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }
}
