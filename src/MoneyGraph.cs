/*
 * Shows a resource's capacity on every child TextMeshPro label. When something tagged Hand hits
 * the object, it spawns a pooled particle burst and fires the MONEY_MAKER achievement.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using TMPro;

public class MoneyGraph : MonoBehaviour
{
    private TextMeshProUGUI[] text;
    private Ressource res;
    private int value;
    public GameObject particle;

    void Start()
    {
        text = GetComponentsInChildren<TextMeshProUGUI>();
        res = GetComponent<Ressource>();
    }

    void Update()
    {
        // Labels are rewritten only when capacity changes. Because value starts at 0, a capacity
        // of 0 leaves them as authored.
        if (value != res.capacity)
        {
            value = res.capacity;
            // The number appears twice, separated by nine spaces for one-digit values and seven
            // otherwise; for example, 5 gives "5         5".
            string Blank = value >= 10 ? "       " : "         ";
            foreach (TextMeshProUGUI txt in text) txt.text = value + Blank + value;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.transform.tag == "Hand")
        {

            MoneyParticule part = PoolingManager.Create(particle, transform.position, transform.rotation, Clusters.Particle).GetComponent<MoneyParticule>();
            // The horizontal push follows the hand's velocity, while the upward part is fixed at
            // 2.
            Vector3 force = new Vector3(other.rigidbody.velocity.x, 2f, other.rigidbody.velocity.z);
            part.ApplyForce(force);


            //AchievementManStart

            AchievementsManager.Instance.TriggerAchievement("MONEY_MAKER");

            //AchievementManEnd
        }
    }
}
