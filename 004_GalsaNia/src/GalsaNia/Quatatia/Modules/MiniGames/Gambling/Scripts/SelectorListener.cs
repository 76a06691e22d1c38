/*
 * Receives the "SelectorClicked" message sent up from a SelectorComponent and raises
 * OnSelectorClicked with that selector's index and the selector itself. With no subscriber,
 * nothing happens.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling.Scripts
{
    public class SelectorListener : MonoBehaviour
    {
        public SelectorClickedEvent OnSelectorClicked;

        public void SelectorClicked(SelectorComponent sender)
        {
            if (OnSelectorClicked != null) OnSelectorClicked(sender.SelectionIndex, sender);
        }

        public delegate void SelectorClickedEvent(int index, SelectorComponent sender);

    }
}
