/*
 * Plays an in animation and fills every display text with localized HeadDisplay entry 4.
 */
using UnityEngine;
using TMPro;

public class MorningSearchDisplay : MonoBehaviour {

    private Animator anim;
    public TextMeshProUGUI[] _displayText;

    public void Initialize()
    {
        anim = GetComponent<Animator>();
        LaunchAnim();

        foreach (TextMeshProUGUI text in _displayText)
        {
            text.text = GameTextManager.Instance.GetText("HeadDisplay", 4);
        }
    }

    public void LaunchAnim()
    {
        anim.SetTrigger("in");
    }

    /// <summary>
    /// Starts the out animation and invokes UIManager's searchDisplayEnding event.
    /// </summary>
    public void AnimDone()
    {
        anim.SetTrigger("out");
        UIManager.Instance.searchDisplayEnding.Invoke();
    }
}
