using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// A tier reward gift floating at the dealer's window. A hand opens it: it shows what the player got (in sandbox the
// reward itself comes from the hatch), drops, counts itself done with the job script (which closes the window after
// the last gift) and goes back to the pool.
public class GiftBehavior : SpawnableObject
{
    public DealerJobScript jobScript;
    public BuyingData data;
    public Sprite img;
    public bool newItem;
    public string text;
    public string unlockName;

    bool opened;

    private void OnEnable()
    {
        opened = false;
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
            rb.isKinematic = true;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Hand"))
            Open();
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.CompareTag("Hand"))
            Open();
    }

    void Open()
    {
        if (opened)
            return;
        opened = true;

        Image icon = GetComponentInChildren<Image>(true);
        if (icon != null)
            icon.sprite = img;
        TextMeshProUGUI label = GetComponentInChildren<TextMeshProUGUI>(true);
        if (label != null)
            label.text = text;
        Transform badge = transform.Find("New");
        if (badge != null)
            badge.gameObject.SetActive(newItem);
        if (newItem)    // a new craft: its lesson comes as a gift box (TutorialLoader) into the cell
            PoolingManager.Create(ObjectDatabase.Instance.FindRessource("TutorialLoader"), transform.position, Quaternion.identity, Clusters.Object).GetComponent<TutorialLoader>().setLoader(unlockName);

        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
            rb.isKinematic = false;

        if (GameSystemScript.Instance.SandboxMode)
            if (data.name == "Skillpoint") MainSpawnerManager.Instance.SpawnSkillpoint(data.amount);
            else MainSpawnerManager.Instance.Spawn(data, Clusters.Object);
        Debug.Log("[gift] opened " + (string.IsNullOrEmpty(unlockName) ? data.name : unlockName));
        if (jobScript != null)
            jobScript.CheckGiftCount();
        StartCoroutine(BackToPool());
    }

    IEnumerator BackToPool()
    {
        yield return new WaitForSeconds(3f);
        PoolingManager.Delete(this, Clusters.Particle);
    }
}
