/*
 * Unity view for one slot in a mass-mail friend list. Assigning MassMailFriend stores the friend
 * and redraws at once, and OnAwake redraws once so the slot starts in a consistent state.
 */
using UnityEngine;
using UnityEngine.UI;
namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    public class MassMailFriendViewModel : ViewModelBehavior
    {
        public Toggle State;
        public Text Name;
        public GameObject Active; 
        public GameObject Inactive;
        

        private IFriend _friend;

        public override void OnAwake()
        {
            base.OnAwake();
            this.Refresh();
        }

        public IFriend MassMailFriend
        {
            get => this._friend;
            set
            {
                this._friend = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// With a friend, it writes the name and shows Active. With null, it shows Inactive and
        /// leaves Name holding whatever text it had before.
        /// </summary>
        private void Refresh()
        {
            if (_friend != null)
            {
                this.Name.text = this._friend.Name;
                Active.gameObject.SetActive(true);
                Inactive.gameObject.SetActive(false);
            }
            else
            {
                Active.gameObject.SetActive(false);
                Inactive.gameObject.SetActive(true);
            }
        }
    }
}
