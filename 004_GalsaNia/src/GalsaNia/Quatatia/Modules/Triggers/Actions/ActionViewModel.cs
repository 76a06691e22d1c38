/*
 * Unity view that shows an action's icon, amount text and optional description. Assigning Action
 * refreshes the view at once and deactivates the game object when the action is null.
 */
using GalsaNia.Quatatia.Modules.Triggers.Actions.ToolTip;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{

    public class ActionViewModel : MonoBehaviour
    {
        public Image Icon;
        public Text Amount;
        public Text Description;

        IVisualizableAction _action;

        public IVisualizableAction Action
        {
            get
            {
                return _action;
            }
            set
            {
                _action = value;

                Refresh();
            }
        }

        private void Refresh()
        {
            if (Action == null)
            {
                gameObject.SetActiveWithCheck(false);
            }
            else
            {
                gameObject.SetActiveWithCheck(true);
                Icon.sprite = Action.GetIcon();
                Amount.text = Action.GetAmountText();
                
                // Description is optional and may be left unassigned, but Icon and Amount must be
                // set whenever an action is shown.
                if (Description != null)
                {
                    Description.text = Action.GetDescription();
                }
            }
        }
    }
}
