/*
 * Marks where one reward type's pin and dropped reward appear in a gamble scene. It is the pin
 * provider for that reward, placing the pin at its own position with zero offset and ignoring hide
 * and click callbacks.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Pins.Messages;
using GalsaNia.Quatatia.Payment;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling.Scripts
{
    public class GambleRewardAnchor : MonoBehaviour, IPinProvider
    {
        public GambleRewardType Type;
        public Vector3 RewardDropOffset = Vector3.zero;

        public float GetOffsetX()
        {
            return 0f;
        }

        public float GetOffsetY()
        {
            return 0f;
        }

        public Vector3 GetPinPosition()
        {
            return transform.position;
        }

        public void HidePin(PinConfig config)
        {
        }

        public void PinClicked(PinConfig config)
        {
        }

        /// <summary>
        /// The world y is doubled before the offset is added: an anchor at (1, 3, 2) with offset
        /// (0, 1, 0) gives (1, 7, 2).
        /// </summary>
        public Vector3 GetRewardDropPosition()
        {
            Vector3 position = new Vector3(transform.position.x, transform.position.y * 2 , transform.position.z);
            position += RewardDropOffset;
            return position;
        }

        private void OnDrawGizmosSelected()
        {
            // Draws the cell that the drop position falls in, computed the same way as in
            // GetRewardDropPosition.
            Cell cell = (new Vector3(transform.position.x, transform.position.y * 2, transform.position.z) + RewardDropOffset).ToCell();
            var col =  Color.cyan;
            col.a = 0.5f;
            Gizmos.color = col;
            Gizmos.DrawCube(cell.ToWorldPos(), new Vector3(1,0.2f,1));
        }
    }
}
