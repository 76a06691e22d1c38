/*
 * Forwards previous/next presses to a PagerViewModel and copies its PageLabel into Label each
 * frame. It does nothing without a ListProvider, and Label must be set once a ListProvider is.
 */
using UnityEngine;
using UnityEngine.UI;

public class PagerComponent : MonoBehaviour
{
    public Text Label;
    public PagerViewModel     ListProvider;

    public void OnNextPage()
    {
        if (ListProvider != null)
        {
            ListProvider.OnNextPage();
        }
    }

    public void OnPreviousPage()
    {
        if (ListProvider != null)
        {
            ListProvider.OnPreviousPage();
        }
    }

    void Update()
    {
        if (ListProvider != null)
        {
            Label.text = ListProvider.PageLabel;;
        }
    }
}
