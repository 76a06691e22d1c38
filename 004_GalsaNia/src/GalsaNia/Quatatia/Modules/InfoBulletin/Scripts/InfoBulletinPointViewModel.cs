/*
 * Displays one bulletin type as a clickable point: assigning Data refreshes visibility, badge and
 * icon, and each click moves the camera to the next provider's target in turn.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using UnityEngine;
using UnityEngine.UI;




#endregion

namespace GalsaNia.Quatatia.Modules.InfoBulletin.Scripts
{
    public class InfoBulletinPointViewModel : ViewModelBehavior
    {
        public List<InfoBulletinIconData> Icons;
        public Image Icon;
        public GameObject BadgeNumber;
        public Text BadgeCountText;

        /// <summary>
        ///   Data
        /// </summary>
        private KeyValuePair<BulletinType, List<IBulletinProvider>> _data;
        /// <summary>
        /// Index of the provider the next click focuses; it is not reset when Data changes, and
        /// OnClick wraps it to 0 once it passes the end of the list.
        /// </summary>
        private int _currentIndex;

        public KeyValuePair<BulletinType, List<IBulletinProvider>> Data
        {
            get { return _data; }
            set
            {
                _data = value;
                Refresh();
            }
        }

        private void Refresh()
        {
            if (gameObject == null)
            {
                return;
            }
            // A missing or empty list hides the point. The badge object appears only for two or
            // more entries, although its text is also set for a single one.
            if (_data.Value == null || _data.Value.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            BadgeNumber.SetActive(_data.Value.Count > 1);
            BadgeCountText.text = _data.Value.Count.ToString();

            // With no matching icon entry, the sprite is left as it was.
            InfoBulletinIconData toShow = Icons.FirstOrDefault(each => each.Type == _data.Key);
            if (toShow != null)
            {
                Icon.sprite = toShow.Icon;
            }
        }

        public void OnClick()
        {
            if (_data.Value.Count == 0)
            {
                return;
            }
            // Example with two entries: clicks use index 0, then 1, and then index 2 wraps to 0.
            if ((_currentIndex + 1) > _data.Value.Count)
            {
                _currentIndex = 0;
            }
            // A provider whose target is gone is hidden through the bus, and the index is not
            // advanced.
            if (_data.Value[_currentIndex].BulletinTarget == null)
            {
                _bus.Publish(new HideBulletinMessage(this, _data.Key, _data.Value[_currentIndex], false));
                return;
            }
            ICoroutineStarter coroutine = ServiceLocator.Instance.GetService<ICoroutineStarter>();
            coroutine.StartCoroutine(TweenTo(_data.Value[_currentIndex].BulletinTarget.transform));
            _currentIndex += 1;
        }

        /// <summary>
        /// The camera follows the target for three seconds, then returns to DudeFollow.
        /// </summary>
        private IEnumerator TweenTo(Transform target)
        {
            DudeCam.Instance.Follow = target;
            yield return new WaitForSeconds(3);
            DudeCam.Instance.Follow = DudeCam.Instance.DudeFollow;
        }
    }
}
