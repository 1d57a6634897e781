/*
 * Runs action once a collider tagged Pion has stayed in this trigger for one second of physics
 * steps. If the menu is not loading afterwards, the timer restarts so the action can fire again.
 */
using UnityEngine;

using UnityEngine.Events;

public class LoadWithPion : MonoBehaviour
{
    public UnityEvent action;

    bool finished = false;
    bool active = false;
    float timer = 1;

    void OnTriggerStay(Collider col)
    {
        if (col.tag == "Pion")
        {
            timer -= Time.fixedDeltaTime;
            if (timer <= 0)
            {
                if (!finished)
                {
                    action.Invoke();
                    finished = MenuManager.Instance.loading;
                    if(!finished)
                        timer = 1;
                }
            }
        }
    }
}
