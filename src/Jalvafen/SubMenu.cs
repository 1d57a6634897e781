/*
 * One page of a Menu. Initialize records the page's buttons and their interactable flags, which
 * SetInteraction restores later, and SetActive shows or hides the page. Execute splits its
 * argument on dashes into argTab for subclasses and handles "Refresh" by restoring interaction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Jalvafen
{
    public class SubMenu : MonoBehaviour
    {
        internal Button[] buttons;


        internal MenusMaster manager;
        internal Menu menu;

        protected string[] argTab;

        protected bool[] oldButtonState;

        public virtual void Initialize(MenusMaster _manager, Menu _menu)
        {
            manager = _manager;
            menu = _menu;
            buttons = GetComponentsInChildren<Button>(true);
            // One saved flag per button, with the same index as buttons.
            oldButtonState = new bool[buttons.Length];
            for (int i = 0; i < buttons.Length; i++)
            {
                oldButtonState[i] = buttons[i].interactable;
            }
        }

        public virtual void SetActive(bool active)
        {
            // Folded to nothing as the tablet itself is, not deactivated: its lists go on making their rows while hidden.
            transform.DOKill();
            transform.localScale = active ? Vector3.one : Vector3.zero;
            if (active) foreach (var stuff in GetComponentsInChildren<PlayerStuffContainer>()) stuff.PullPlayerStuff();   // as their OnEnable did on show
        }

        public virtual void SetInteraction(bool wantInteraction)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                bool wasInteractable = buttons[i].interactable;
                // Disabling saves each button's state before turning it off, and enabling restores
                // that saved state: a button that was on before SetInteraction(false) comes back
                // on, and one that was already off stays off.
                buttons[i].interactable = wantInteraction ? oldButtonState[i] : false;
                if (!wantInteraction) oldButtonState[i] = wasInteractable;
            }
        }

        public virtual void Execute(string args)
        {
            // Kept in argTab so that overrides can read it after calling base.
            argTab = args.Split('-');
            if (argTab[0] == "Refresh")
            {
                SetInteraction(true);
            }
        }
    }
}
