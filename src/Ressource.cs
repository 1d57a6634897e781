/*
 * Holds the table-driven stats of a spawnable object and keeps it in play. On Start it checks
 * which of Meuble, MainCraftScript or NVRInteractableItem it has, reads its row from TabReader's
 * table, and uses its height to decide whether it is a tutorial resource. Reset and ShutDown
 * reinitialize it by that kind. Update watches for objects left outside both play areas, and
 * ChangeCapacity and ChangeType let other code spend units or retype the object.
 */
using NewtonVR;
using UnityEngine;

public class Ressource : SpawnableObject
{
    //Type of ressource
    public string Type;

    //How much point this ressource is gonna give
    [HideInInspector]
    public int valueCigarette;

    //Capacity of this ressource if putted inside a basket
    [HideInInspector]
    public int boxCapacity;

    //How much copy this ressource will spawn
    [HideInInspector]
    public int capacity;

    //Is this a Hard one (true) or a Soft one (false)
    [HideInInspector]
    public bool contreband;

    /// <summary>
    /// A random value in 0..99, since Random.Range's int upper bound is exclusive, used for Meuble
    /// color. Start keeps it when seedOverrided is set, but Reset always rolls a new one.
    /// </summary>
    [HideInInspector]
    public uint seed;

    [HideInInspector]
    public bool tutorialResource;

    [HideInInspector]
    public bool seedOverrided;

    private ObjectType objType;

    private NVRInteractableItem nvri;
    private MainCraftScript mcs;
    private Meuble mbl;

    private TutorialManager tutoScript;

    private float distance;
    private float distanceTutoLand;
    private float timer;

    private TabReader _tab { get { return TabReader.Instance; } }

    /// <summary>
    /// Set by OverrideCapacity so that the next table read in Start or Reset keeps the given
    /// capacity. That read clears the flag, so an override lasts for one read.
    /// </summary>
    private bool capacityOverrided;

    /// <summary>
    /// Clears the override so a reused object reads its capacity from the table again, and detaches
    /// a craftable's crafting update.
    /// </summary>
    public override void ShutDown()
    {
        capacityOverrided = false;
        switch (objType)
        {
            case ObjectType.Craftable:
                mcs.craftingUpdate = null;
                break;
            case ObjectType.Object:
                break;
        }
    }

    public override void Reset()
    {
        seed = (uint) Random.Range(0, 100);
        // Anything at or above TutorialHeight counts as a tutorial resource and needs the
        // TutorialManager, which ChangeType uses.
        if (GameSystemScript.Instance != null && transform.position.y >= GameSystemScript.Instance.TutorialHeight)
        {
            tutorialResource = true;
            if (tutoScript == null)
            {
                tutoScript = FindObjectOfType<TutorialManager>();
            }
        }
        else
        {
            tutorialResource = false;
        }

        switch (objType)
        {
            case ObjectType.Craftable:
                mcs.Type = ID;
                mcs.justCreated = true;
                mcs.Reset();
                mcs.obj.Rigidbody.velocity = Vector3.zero;
                mcs.obj.Rigidbody.angularVelocity = Vector3.zero;
                mcs.obj.Rigidbody.isKinematic = false;
                break;
            case ObjectType.Object:
                // Plain objects reload capacity from column 3, unless OverrideCapacity ran since
                // the last read.
                if (!capacityOverrided)
                    capacity = (int) _tab.GetProperty(Type, 3);
                else
                {
                    capacityOverrided = false;
                }

                // Motion is cleared and physics re-enabled so a reused object does not keep its
                // old velocity.
                nvri.Rigidbody.velocity = Vector3.zero;
                nvri.Rigidbody.angularVelocity = Vector3.zero;
                nvri.Rigidbody.isKinematic = false;
                break;
            case ObjectType.Meuble:
                mbl.LoadColor(seed);
                break;
        }
    }

    public void OverrideCapacity(int c)
    {
        capacity = c;
        capacityOverrided = true;
    }

    protected virtual void Start()
    {
        if (!seedOverrided)
        {
            seed = (uint) Random.Range(0, 100);
        }

        findObjType();
        if (_tab != null)
        {
            // Row layout: column 0 is the type, 1 valueCigarette, 2 boxCapacity, 3 capacity and 14
            // contreband. If several rows match, the last one wins.
            foreach (string[] line in _tab.ressources)
            {
                if (line[0] == Type)
                {
                    valueCigarette = int.Parse(line[1]);
                    boxCapacity = int.Parse(line[2]);
                    if (!capacityOverrided)
                    {
                        capacity = int.Parse(line[3]);
                    }
                    else
                    {
                        capacityOverrided = false;
                    }

                    contreband = bool.Parse(line[14]);
                }
            }
        }

        if (GameSystemScript.Instance != null && transform.position.y >= GameSystemScript.Instance.TutorialHeight)
        {
            tutorialResource = true;
            if (tutoScript == null)
            {
                tutoScript = FindObjectOfType<TutorialManager>();
            }
        }
        else
        {
            tutorialResource = false;
        }
    }

    protected virtual void Update()
    {
        // Objects of kind Other are never checked for bounds.
        if (objType != ObjectType.Other)
        {
            distance = Vector3.Distance(JailWallManager.center, transform.position);
            distanceTutoLand = Vector3.Distance(JailWallManager.centerTutoland, transform.position);
            // Out of bounds means farther than half the room's diagonal from both centers. With a
            // room of (10, 4, 10), that is about 7.35 units from each.
            if (distance > JailWallManager.roomSizeWithHeight.magnitude * 0.5f &&
                distanceTutoLand > JailWallManager.roomSizeWithHeight.magnitude * 0.5f)
            {
                timer += Time.deltaTime;
            }
            else
            {
                timer = 0f;
            }

            // After more than 3 seconds out of bounds, a Meuble is sent to its box and
            // GameSystemScript handles the object, and the timer restarts.
            if (timer > 3f)
            {
                if (objType == ObjectType.Meuble)
                {
                    mbl.SetToBox();
                }

                if (GameSystemScript.Instance != null)
                {
                    GameSystemScript.Instance.ManageOOBObject(gameObject);
                }

                timer = 0f;
            }
        }
    }

    /// <summary>
    /// Checks components in a fixed priority: Meuble, then MainCraftScript, then
    /// NVRInteractableItem, and otherwise Other.
    /// </summary>
    private void findObjType()
    {
        mbl = GetComponent<Meuble>();
        if (mbl != null)
        {
            objType = ObjectType.Meuble;
            mbl.LoadColor(seed);
            return;
        }

        mcs = GetComponent<MainCraftScript>();
        if (mcs != null)
        {
            objType = ObjectType.Craftable;

            return;
        }

        nvri = GetComponent<NVRInteractableItem>();
        if (nvri != null)
        {
            objType = ObjectType.Object;
            return;
        }

        objType = ObjectType.Other;
    }

    public void ChangeCapacity(int i)
    {
        // Only contreband resources change. At 0 or below, the object is returned to the pool.
        if (contreband)
        {
            capacity += i;

            if (capacity <= 0)
            {
                PoolingManager.Delete(gameObject, Clusters.Object);
            }
        }
    }

    public void ChangeType(string newType)
    {
        contreband = false;
        Type = newType;
        // These type names skip the table: they always become contreband with box capacity 0, and
        // their other stats keep their previous values.
        if (Type == "null" || Type == "SmallRope" || Type == "Rod" || Type == "Piece" || Type == "BigBag")
        {
            contreband = true;
            boxCapacity = 0;
        }
        else
        {
            foreach (string[] line in _tab.ressources)
            {
                if (line[0] == Type)
                {
                    valueCigarette = int.Parse(line[1]);
                    boxCapacity = int.Parse(line[2]);
                    capacity = int.Parse(line[3]);

                    contreband = bool.Parse(line[14]);
                }
            }
        }

        if (tutorialResource)
        {
            // Tutorial craftables report the new step. tutoScript is looked up wherever
            // tutorialResource is set to true, in Start or Reset.
            if (objType == ObjectType.Craftable)
            {
                tutoScript.ReceiveStep(mcs.Type, gameObject);
            }
        }
    }
}
