/*
 * Unity view for one condition. Assigning Condition refreshes the view once: it hides the object
 * when the condition is null, and otherwise shows the progress text, tints it green when fulfilled
 * and toggles the check mark. Nothing here listens for later progress changes, so the view updates
 * only when Condition is assigned again.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions{
    public class ConditionViewModel : MonoBehaviour
    {
        public UnityEngine.UI.Text ConditionText;
        public UnityEngine.UI.Image CheckMark;

        private Color _originalTextColor;
        private ICondition _condition;

        public ICondition Condition {
            get { return this._condition;  }
            set { _condition = value; Refresh(); }
        }

        private void Refresh()
        {
            if(Condition == null){
                gameObject.SetActiveWithCheck(false);
                return;
            }
            gameObject.SetActiveWithCheck(true);

            if(ConditionText != null){
                ConditionText.text = (Condition as ICondition).GetProgressText();
                if(Condition.Fulfilled){
                    ConditionText.color = new Color(6f / 255f, 86f / 255f, 0f / 255f);
                } else {
                    ConditionText.color = _originalTextColor;
                }
            }

            if(CheckMark != null){
                CheckMark.gameObject.SetActiveWithCheck( Condition.Fulfilled);
            }
        }

        public void Awake(){

            if(ConditionText != null){
                // Stores the color set in the scene so an unfulfilled condition can switch back to
                // it after being shown green.
                _originalTextColor = ConditionText.color;
            }
        }
    }
}
