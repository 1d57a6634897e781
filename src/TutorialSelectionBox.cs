/*
 * Collects contraband resources dropped into it. Each distinct type is registered once with the
 * carrier until maxObj are chosen, and then loading starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialSelectionBox : MonoBehaviour
{
    public int maxObj;
    public GameObject particle;
    int _count = 0;
    List<string> _objectChoosen;

    void Start()
    {
        // init
        _objectChoosen = new List<string>();
    }

    void OnTriggerEnter(Collider col)
    {
        Rigidbody rb = col.attachedRigidbody;
        if(rb != null)
        {
            var resso = rb.gameObject.GetComponent<Ressource>(); // Object ressource
            // Items that are not contraband, repeated types and drops past the limit are ignored.
            if(resso != null && resso.contreband && NotYetChosen(resso.Type) && _count < maxObj)
            {
                // spawn une particule
                GameObject particleHolder = PoolingManager.Create(particle, transform.position, transform.rotation, Clusters.Particle, false);
                CameraLookAt look_at = particleHolder.GetComponentInChildren<CameraLookAt>();
                look_at.Numerique(string.Empty);

                // register
                ++_count;
                TutorialSelectionCarier.Instance.AddTutorial(resso.Type);

                // quand on atteint le maximum
                if(_count >= maxObj)
                {
                    // Called once, on the drop that reaches maxObj.
                    TutorialSelectionCarier.Instance.Load();
                }

                _objectChoosen.Add(resso.Type);
                // Destroys the collider's GameObject, after its type has been recorded.
                Destroy(col.gameObject);
            }
        }
    }

    /// <summary>
    /// A linear search, which is enough for a handful of choices.
    /// </summary>
    bool NotYetChosen(string obj) // methode pour vérifier qu'il n'est pas deja choisis
    {
        foreach (var item in _objectChoosen)
        {
            if(item == obj) return false;
        }
        return true;
    }
}
