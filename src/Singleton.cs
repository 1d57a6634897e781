using UnityEngine;

public class Singleton : MonoBehaviour
{
    // Le seul et l'unique
    static Singleton TheOne; // Singleton review (il ne faut pas qu'un enfant puisse provoquer une destruction du système singleton)
    
    void Awake()
    {
        if (TheOne == null)
        {
            TheOne = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
