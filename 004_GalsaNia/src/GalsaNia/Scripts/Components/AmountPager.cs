/*
 * UI pager that shows an integer amount and steps it with buttons. Init sets the bounds and start
 * value. Every assignment to CurrentAmount refreshes the label, enables or disables the buttons at
 * the bounds, and fires OnValueChanged, including the first assignment made in Init.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GalsaNia.Scripts.Components
{
    /// <summary>
    /// A general pager control that lets the user decrease or increase the visible amount by pressing
    /// the respective buttons.
    /// </summary>
    public class AmountPager : MonoBehaviour
    {
        public Button DecreaseButton;
        public Button IncreaseButton;
        public Text AmountLabel;

        private int _currentAmount;
        private int _minAmount;
        private int _maxAmount;

        [Serializable]
        public class PagerAmountChangedEvent : UnityEvent
        {
        }

        /// <summary>
        /// Lets serialized data stored under the old field name OnValueChanged still load into this
        /// field.
        /// </summary>
        [FormerlySerializedAs("OnValueChanged")]
        [SerializeField]
        private PagerAmountChangedEvent _onValueChanged = new PagerAmountChangedEvent();

        public PagerAmountChangedEvent OnValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public int CurrentAmount
        {
            get { return _currentAmount; }
            set
            {
                // Not clamped; the bounds are kept by disabling the button that would cross them.
                _currentAmount = value;

                this.Refresh();
            }
        }

        public void Init(int minAmount, int maxAmount, int startAmount)
        {
            _minAmount = minAmount;
            _maxAmount = maxAmount;

            this.CurrentAmount = startAmount;
        }

        private void Refresh()
        {
            this.AmountLabel.text = _currentAmount + string.Empty;

            this.DecreaseButton.interactable = this.CurrentAmount > _minAmount;
            this.IncreaseButton.interactable = this.CurrentAmount < _maxAmount;

            this._onValueChanged.Invoke();
        }

        public void Increase()
        {
            this.CurrentAmount++;
        }

        public void Decrease()
        {
            this.CurrentAmount--;
        }

        public void IncreaseByTen()
        {
            // Steps by at most ten without passing the maximum; for example, max 25 and current 18
            // give min(7, 10) = 7, which ends at 25.
            var amountToIncreaseBy = Math.Min(_maxAmount - _currentAmount, 10);

            this.CurrentAmount += amountToIncreaseBy;
        }

        public void SetToMax()
        {
            this.CurrentAmount = this._maxAmount;
        }
    }
}
