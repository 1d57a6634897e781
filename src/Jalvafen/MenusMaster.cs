/*
 * Sets up every configured menu at Awake: it collects the menu's SubMenus, initializes them,
 * attaches a ButtonSubscriber to each of their buttons and shows only the first one. Button names
 * then drive the behaviour: OnTriggerActive splits a name on dashes and routes "nav" to Naviguate,
 * "act" to Action and "subact" to the current submenu's Execute. Action and OnValueChanged are
 * empty hooks for subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Jalvafen
{
    public class MenusMaster : MonoBehaviour
    {
        public Menu[] menus;
        public TextMeshProUGUI[] DebugTexts;

        protected virtual void Awake()
        {
            foreach (Menu menu in menus)
            {
                menu.manager = this;
                menu.submenus = menu.root.GetComponentsInChildren<SubMenu>(true);
                // With no submenus, actualMenu stays null, and a "subact" button then has nothing
                // to execute on.
                menu.actualMenu = menu.submenus.Length > 0 ? menu.submenus[0] : null;
                foreach (SubMenu sub in menu.submenus)
                {
                    sub.Initialize(this, menu);

                    //register buttons in current submenu
                    foreach (Button button in sub.buttons)
                    {
                        SetButton(button, menu);
                    }

                }
                for (int i = 0; i < menu.submenus.Length; i++)
                {
                    // Only index 0 is shown, which matches the actualMenu chosen above.
                    menu.submenus[i].SetActive(i == 0);
                }
            }
        }

        protected virtual void SetButton(Button button, Menu menu)
        {
            button.gameObject.AddComponent<ButtonSubscriber>().Initialize(menu);
        }

        public virtual void OnValueChanged(Menu menu, string dropdownName, int value)
        {

        }

        public virtual void OnTriggerActive(Menu menu, string buttonName)
        {
            // Only the first two dash-separated parts are used: "nav-Trade" shows the submenu
            // named "TradeMenu", and "subact-BasketScrlUp-x" passes just "BasketScrlUp". Names
            // with these prefixes need a part after the dash.
            string[] tab = buttonName.Split('-');
            if (tab[0] == "nav")
            {
                Naviguate(tab[1], menu);
            }
            else if (tab[0] == "act")
            {
                Action(tab[1], menu);
            }
            else if (tab[0] == "subact")
            {
                menu.actualMenu.Execute(tab[1]);
            }
        }

        //NAVIGUATE
        public virtual void Naviguate(string arg, Menu menu)
        {
            foreach (SubMenu sub in menu.submenus)
            {
                // Every submenu is set, so the one with the matching name is shown and all others
                // are hidden; if no name matches, all are hidden and actualMenu keeps its old
                // value.
                bool active = sub.gameObject.name == (arg + "Menu");
                sub.SetActive(active);

                if (active) menu.actualMenu = sub;
            }
        }

        //ACTION
        public virtual void Action(string arg, Menu menu)
        {

        }

        private void ShowDebug(string text, bool temporary = false)
        {
            foreach (var debugText in DebugTexts)
            {
                debugText.text = text;
            }

            if (temporary)
            {
                // When temporary is true, ClearDebugDelayed clears the text after five seconds.
                StartCoroutine(ClearDebugDelayed());
            }
        }

        IEnumerator ClearDebugDelayed()
        {
            yield return new WaitForSeconds(5);
            ShowDebug(string.Empty);
        }
    }
}
