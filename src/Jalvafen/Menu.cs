/*
 * Serializable menu entry that holds a root object and its submenus. MenusMaster.Awake fills in
 * the internal fields, and the two methods forward button and dropdown events to that manager, so
 * they depend on Awake having run.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Jalvafen
{
    [System.Serializable]
    public class Menu
    {
        public GameObject root;

        internal SubMenu[] submenus;
        internal SubMenu actualMenu;

        internal MenusMaster manager;

        public void OnTriggerActive(string arg)
        {
            manager.OnTriggerActive(this, arg);
        }

        public void OnValueChanged(string arg, int value)
        {
            manager.OnValueChanged(this, arg, value);
        }
    }
}
