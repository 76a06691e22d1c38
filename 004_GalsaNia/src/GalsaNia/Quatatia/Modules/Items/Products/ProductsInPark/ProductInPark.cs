/*
 * Shows a dropped product in the park as an icon with its amount and animates it with LeanTween.
 * Assigning Product places the object above its cell and plays a drop with a sideways drift. Once
 * the drop lands, Update may start an occasional hop. Remove spawns the collect effect at the same
 * spot and destroys the object shortly after.
 */
using System;
using GalsaNia.Quatatia.Modules.Collision;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Core.Game;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark
{
    public class ProductInPark : MonoBehaviour, IPlayerTriggerHandler
    {

        public Image Icon;

        public Text AmountLabel;

        public GameObject CollectEffect;

        private DroppedProduct _product = null;

        /// <summary>
        /// Static, so the last four offsets picked by any instance are excluded from the next pick;
        /// with six candidates, at least two always remain.
        /// </summary>
        private static Queue<float> _lastRandomOffsets= new Queue<float>(4);
 
        /// <summary>
        /// Candidate sideways drifts for the drop animation.
        /// </summary>
        float[] _randomOffsets = {-0.5f, -0.3f, -1f, 0.1f, 0.3f, 0.5f};

        private bool _bouncing;

        private bool _bouncingEnabled;

        public DroppedProduct Product
        {
            get { return _product; }
            set
            {
                _product = value;
                this.Refresh();
            }
        }
        
        public void Refresh()
        {
            // The icon lookup throws if no template exists for the product id.
            this.Icon.sprite = ProductUtils.GetProductImageSprite(this.Product.ProductId);
            this.AmountLabel.text = this.Product.Amount.ToString();

            var pos = Product.Cell.ToWorldPos();
            // Lifts the object 2 units above the cell position and moves it 0.5 back on z.
            pos.y += 2;
            pos.z -= 0.5f;
            this.transform.position = pos;
            this.Appear();
        }

        private void Appear()
        {
            // Hops stay off until the drop tween completes and calls EnableBounce.
            this._bouncingEnabled = false;
            var rectTransform = (RectTransform) this.gameObject.transform;
            var availableOffsets = _randomOffsets.Where(e => !_lastRandomOffsets.Contains(e));
            // The int overload of Random.Range excludes the maximum, so the index stays within the
            // available offsets.
            var offset = availableOffsets.ElementAt(UnityEngine.Random.Range(0, availableOffsets.Count()));
            if (_lastRandomOffsets.Count >= 4)
            {
                _lastRandomOffsets.Dequeue();
            }
            _lastRandomOffsets.Enqueue(offset);
            LeanTween.moveX(rectTransform, rectTransform.anchoredPosition.x + offset, 0.8f);
            // Drops 1.5 units over 0.8 seconds with a bouncing ease while drifting sideways by the
            // offset.
            LeanTween.moveY(rectTransform, rectTransform.anchoredPosition.y - 1.5f, 0.8f).setEase(LeanTweenType.easeOutBounce).onComplete = this.EnableBounce;
        }

        private void Update()
        {
            if (this._bouncingEnabled && !this._bouncing)
            {
                var roll = UnityEngine.Random.Range(0f, 1f);
                // Roughly a 1 in 100 chance per frame, so how often hops happen depends on the
                // frame rate.
                if (roll <= 0.01f)
                {
                    var rectTransform = (RectTransform)this.gameObject.transform;
                    LeanTween.moveY(rectTransform, rectTransform.anchoredPosition.y + 1, 0.1f)
                             .setEase(LeanTweenType.easeOutSine).onComplete = this.BounceDown;
                    // Blocks new hops until BounceDown's tween clears the flag.
                    this._bouncing = true;
                }
            }
        }

        private void EnableBounce()
        {
            this._bouncingEnabled = true;
        }

        private void BounceDown()
        {
            var rectTransform = (RectTransform)this.gameObject.transform;
            // Brings back down the 1 unit raised in Update.
            LeanTween.moveY(rectTransform, rectTransform.anchoredPosition.y - 1, 0.8f)
                .setEase(LeanTweenType.easeOutBounce).onComplete = () =>
                {
                    this._bouncing = false;
                };
        }


        public void Remove()
        {
            GameObject effect = GameObject.Instantiate(CollectEffect);
            effect.transform.position = this.transform.position;
            // The effect is parented to this object's parent, so it outlives the destruction of
            // this object.
            effect.transform.SetParent(this.transform.parent, false);
            this.gameObject.SetActive(false);

            GameObject.Destroy(this.gameObject, 0.2f);
        }

        public void OnPlayerEnterTrigger()
        {
        }

        public void OnPlayerExitTrigger()
        {
        }
    }
}
