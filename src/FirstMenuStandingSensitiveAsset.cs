using UnityEngine;

public class FirstMenuStandingSensitiveAsset : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(gameObject.activeInHierarchy) {
            gameObject.SetActive(Jalvafen.StandingManager.Instance.level != Jalvafen.StandingSystemLevel.None);
        }
    }
}
