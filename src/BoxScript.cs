/*
 * Stores goods of a single type inside a grabbable crate and hands them back out one at a time.
 * Every physics step an overlap box around the Trigger child sorts what it touches: a hand-tagged
 * collider is remembered for highlighting and grabbing, and any other collider goes to
 * ObjectManagement, which absorbs a matching Ressource by deleting it into the pool. Items leave
 * through spawnObject, either straight into an empty hand that presses hold over the crate or
 * poured out while the crate is upside down and moving. The stored count, a per-item capacity list
 * and their running sum change together, and the type resets once the crate is empty.
 */
using NewtonVR;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoxScript : MonoBehaviour
{
    /// <summary>
    /// Empty means the crate holds nothing, and the next acceptable Ressource sets its type.
    /// </summary>
    [HideInInspector] public string TypeToStock = String.Empty;
    public int MaxCapacity;
    [HideInInspector] public int capacity;
    /// <summary>
    /// One entry per stored item, holding that item's own capacity. Items leave last-in first-out,
    /// so the last entry is the one handed out or removed, and TotalCapacity is raised and lowered
    /// by the same amounts.
    /// </summary>
    [HideInInspector] public List<int> objectsCapacity;
    [HideInInspector] public int TotalCapacity;
    public Vector3 centerOverlap;
    public Vector3 sizeOverlap;

    private Image[] imgs;
    private TextMeshProUGUI[] txts;

    private NVRHand hand;
    private GameObject HighlightTop;
    private Transform trigger;
    private NVRInteractableItem obj;

    private BoxMatChange randomTextureSprite;
    private bool active = true;
    private Coroutine unactive;

    /// <summary>
    /// Countdown to the next poured item: it starts at 1 second, is 0.3 between drops while
    /// pouring, and is 0.6 after pouring stops.
    /// </summary>
    private float spawnTimer = 1f;

    void Start()
    {
        obj = GetComponent<NVRInteractableItem>();
        trigger = this.transform.Find("Trigger");
        HighlightTop = transform.Find("HighlightTop").gameObject;
        randomTextureSprite = GetComponentInChildren<BoxMatChange>();
        HighlightTop.SetActive(false);
        // imgs is still null here unless setBox already ran before Start, for example through
        // SetNewBoxType. In that case this first-time setup is skipped, so a crate that was filled
        // early keeps its contents.
        if (imgs == null)
        {
            TypeToStock = String.Empty;
            setBox("Null");
            txts = GetComponentsInChildren<TextMeshProUGUI>();
            imgs = GetComponentsInChildren<Image>();
            objectsCapacity = new List<int>();
        }

    }

    void FixedUpdate()
    {
        // Physics.OverlapBox takes half extents, so sizeOverlap is half the box size on each axis.
        // The box is centred on Trigger and turned with the crate.
        var contacts = Physics.OverlapBox(trigger.position, sizeOverlap, transform.rotation);
        var handFound = false;
        // check if one of those object is a newtonVR hand
        foreach (var contact in contacts)
        {
            if (contact.transform.tag == "Hand")
            {
                hand = contact.GetComponent<NVRHand>();
                handFound = true;
            }
            else {
                ObjectManagement(contact);
            }
        }
        // The highlight is switched only when the hand's presence changes, not on every step.
        if (handFound == true && HighlightTop.activeSelf == false)
        {
            HighlightTop.SetActive(true);
        }
        else if (handFound != true && HighlightTop.activeSelf == true)
        {
            HighlightTop.SetActive(false);
        }

        // An empty hand pressing hold over the crate receives the top item directly.
        if(handFound == true && hand.IsInteracting == false && hand.HoldButtonDown == true)
        {
            spawnObject(true);
        }
        // A transform.up.y below -0.5 means the crate is tilted more than 120 degrees from
        // upright, and together with some motion this counts as pouring. Example: the timer starts
        // at 1, so the first item drops after about 1 second of shaking, then one every 0.3
        // seconds.
        if (transform.up.y < -0.5 && obj.Rigidbody.velocity.magnitude > 0.1f)
        {
            spawnTimer -= Time.deltaTime;
            if(spawnTimer <= 0)
            {
                spawnObject(false);
                spawnTimer = 0.3f;
            }
        }
        else
        {
            // Once pouring stops after at least one drop, the next pour waits 0.6 seconds instead
            // of the initial 1.
            if(spawnTimer < 1f)
            {
                spawnTimer = 0.6f;
            }
        }
    }

    public void refreshNumber()
    {
        if (txts == null)
        {
            txts = GetComponentsInChildren<TextMeshProUGUI>();
        }
        foreach (var txt in txts)
        {
            // A full crate shows MAX instead of its count.
            if (capacity != MaxCapacity)
            {
                txt.text = string.Empty + capacity;
            }
            else
            {
                txt.text = "MAX";
            }
        }
    }

    public void setBox(string NewType)
    {
        if (randomTextureSprite == null)
        {
            randomTextureSprite = GetComponentInChildren<BoxMatChange>();
        }
        randomTextureSprite.setSprite();
        if (imgs == null)
        {
            imgs = GetComponentsInChildren<Image>();
        }
        // When a sprite is found, the images show it tinted opaque dark grey. When findTexture
        // returns null, the images keep their old sprite but become fully transparent.
        Sprite sprite = ObjectDatabase.Instance.findTexture(NewType);
        if (sprite != null)
        {
            foreach (var img in imgs)
            {
                img.sprite = sprite;
                img.color = new Color(0.24f, 0.24f, 0.24f, 1);
            }
        }
        else
        {
            foreach (var img in imgs)
            {
                img.color = new Color(0.24f, 0.24f, 0.24f, 0);
            }
        }
    }

    public void RemoveOneObject()
    {
        // On an already empty crate only the reset below runs, so the list is never popped while
        // it has no entries.
        if (capacity > 0)
        {
            capacity--;
            refreshNumber();
            TotalCapacity -= objectsCapacity[objectsCapacity.Count - 1];
            objectsCapacity.RemoveAt(objectsCapacity.Count - 1);
        }
        if (capacity <= 0)
        {
            ResetBoxType();
        }
    }

    public void spawnObject(bool AttachToHand)
    {
        GameObject spawned = null;
        if (capacity > 0)
        {
            if (AttachToHand)
            {
                spawned = PoolingManager.Create(ObjectDatabase.Instance.FindRessource(TypeToStock), hand.transform.position, hand.transform.rotation, Clusters.Object, false);
                // The spawned item gets back the capacity it had when stored, read from the last
                // list entry.
                spawned.GetComponent<Ressource>().OverrideCapacity(objectsCapacity[objectsCapacity.Count - 1]);
                // The hand drops the crate, its physical controller is turned off, and then it
                // begins holding the new item in the crate's place.
                hand.EndInteraction(obj);
                hand.PhysicalController.Off();
                hand.BeginInteraction(spawned.GetComponent<NVRInteractable>());
            }
            else
            {
                // Poured items appear 0.3 units along the crate's up axis, which points downward
                // while the crate is tipped.
                spawned = PoolingManager.Create(ObjectDatabase.Instance.FindRessource(TypeToStock), transform.position + transform.up * 0.3f, transform.rotation, Clusters.Object, false);
                spawned.GetComponent<Ressource>().OverrideCapacity(objectsCapacity[objectsCapacity.Count - 1]);
            }
            if (unactive != null)
                StopCoroutine(unactive);
            // For half a second ObjectManagement refuses items, so the item just spawned inside
            // the trigger area is not pulled straight back in.
            unactive = StartCoroutine(Unactive());

            TotalCapacity -= objectsCapacity[objectsCapacity.Count - 1];
            objectsCapacity.RemoveAt(objectsCapacity.Count - 1);
            capacity--;
            refreshNumber();
            if (capacity <= 0)
            {
                ResetBoxType();
            }
        }
    }

    private IEnumerator<WaitForSeconds> Unactive()
    {
        active = false;
        yield return new WaitForSeconds(0.5f);
        active = true;
    }

    public void ObjectManagement(Collider col)
    {

        Ressource ressource = col.gameObject.GetComponent<Ressource>();
        if (ressource != null && active == true)
        {
            // An empty crate accepts only a Ressource whose Type is not "null", whose contreband
            // flag is set and whose boxCapacity is positive. That item fixes the crate's type and
            // MaxCapacity.
            if (TypeToStock == String.Empty && ressource.Type != "null" && ressource.contreband && ressource.boxCapacity > 0)
            {
                TypeToStock = ressource.Type;
                setBox(TypeToStock);
                capacity = 1;
                MaxCapacity = ressource.boxCapacity;
                refreshNumber();
                objectsCapacity.Add(ressource.capacity);
                TotalCapacity = ressource.capacity;
                PoolingManager.Delete(ressource.gameObject, Clusters.Object);
            }

            else if (ressource.Type == TypeToStock && capacity < MaxCapacity)
            {
                // Reached only for an item of the stored type while the crate is below
                // MaxCapacity. The item is counted and then returned to the pool.
                capacity++;
                refreshNumber();
                objectsCapacity.Add(ressource.capacity);
                TotalCapacity += ressource.capacity;
                PoolingManager.Delete(ressource.gameObject, Clusters.Object);
            }
        }

    }

    public void ResetBoxType()
    {
        if(TypeToStock != String.Empty)
        {
            TypeToStock = String.Empty;
            capacity = 0;
            setBox("Null");
            // Labels are blanked rather than showing 0 for an empty crate.
            foreach (var txt in txts)
            {
                txt.text = string.Empty;
            }
        }

    }

    public void SetNewBoxType(string type, int capacityWanted)
    {
        if(type != String.Empty)
        {
            TabReader reader = TabReader.Instance;

            TypeToStock = type;
            setBox(TypeToStock);

            // Column 2 of the TabReader row gives the maximum count, and column 3 gives the
            // capacity of each item.
            MaxCapacity = (int)reader.GetProperty(type, 2);

            // Example: a capacityWanted of 8 with a MaxCapacity of 5 gives 5 items, and a
            // capacityWanted of 3 gives 3.
            if (capacityWanted < MaxCapacity)
                capacity = capacityWanted;
            else
                capacity = MaxCapacity;

            if (objectsCapacity == null)
                objectsCapacity = new List<int>();

            var capacityOfRessource = (int)reader.GetProperty(type, 3);
            // Entries are appended to whatever the list already holds, and TotalCapacity is added
            // to rather than reset. With 5 items of capacity 2, TotalCapacity grows by 10.
            for (int j = 0; j < capacity; j++)
            {
                objectsCapacity.Add(capacityOfRessource);
                TotalCapacity += capacityOfRessource;
            }

            refreshNumber();
        }
    }
}
