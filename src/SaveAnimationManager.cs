/*
 * Keeps the scene's SaveAnimationManager in a static Instance and forwards calls to the child
 * SaveAnimation. It initialises the animation on Start, rebuilds it whenever the game language
 * changes, and ShowFeedback activates it and plays the fade.
 */
using UnityEngine;

public class SaveAnimationManager : MonoBehaviour {

    public static SaveAnimationManager Instance;

    private SaveAnimation saveAnim;

    private void Awake() {
        // Assigned in Awake, so other objects can use it from their own Start.
        Instance = this;
    }

    void Start () {
        GameTextManager.Instance.LanguageChanged.AddListener(Reset);
        saveAnim = GetComponentInChildren<SaveAnimation>();
        if (IfAnimOk())
        {
            saveAnim.init();
        }

    }

    void Reset()
    {
        if (IfAnimOk())
        {
            saveAnim.gameObject.SetActive(true);
            saveAnim.init();
        }
    }

    public void ShowFeedback()
    {
        if (IfAnimOk())
        {
            saveAnim.gameObject.SetActive(true);
            saveAnim.Show();
        }
    }

    private bool IfAnimOk()
    {
        if(saveAnim == null)
        {
            Debug.LogWarning("The saveAnim is null. Deal with it.");
            return false;
        }
        return true;
    }
}
