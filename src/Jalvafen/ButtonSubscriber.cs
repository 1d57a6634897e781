/*
 * Links a Button to its Menu: Initialize registers a click listener, and each click sends this
 * GameObject's name to Menu.OnTriggerActive, so the object name itself is the command.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalvafen
{
    public class ButtonSubscriber : MonoBehaviour
    {

        Menu manager;
        public void Initialize(Menu menu)
        {
            manager = menu;
            GetComponent<Button>().onClick.AddListener(OnClicHandler);
        }

        public void OnClicHandler()
        {
            // Clicks that come before Initialize, or with no menu, are ignored.
            if (manager == null)
            {
                return;
            }

            manager.OnTriggerActive(gameObject.name);
        }

        void OnDestroy()
        {
            GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }
}
