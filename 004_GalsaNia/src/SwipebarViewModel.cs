/*
 * Turns scrollbar drags into page changes on an IPagedList. OnChangePage moves to the next page
 * above 0.8 or the previous page below 0.2 and sets the matching slide bool on the animator. Once
 * the animator has entered that slide state, Update clears the bool and recentres the scrollbar at
 * 0.5, which also plays Idle. UpdateData must be called before a drag reaches either edge, since
 * OnChangePage reads _data.
 */
using GalsaNia.Core.Helper;
using UnityEngine;
using UnityEngine.UI;

public class SwipebarViewModel : MonoBehaviour
{
    public Animator _handleAnimator;

    public Scrollbar _scrollbar;

    private IPagedList _data;

    public int SelectedIndex { get; set; }

    private void Update()
    {
        if (_handleAnimator.GetCurrentAnimatorStateInfo(0).IsName("SlideFromRight"))
        {
            _handleAnimator.SetBool("SlideFromRight", false);
            _scrollbar.value = 0.5f;
        }
        if (_handleAnimator.GetCurrentAnimatorStateInfo(0).IsName("SlideFromLeft"))
        {
            _handleAnimator.SetBool("SlideFromLeft", false);
            _scrollbar.value = 0.5f;
        }
        // An exact float comparison, which matches the 0.5 assigned just above.
        if (_scrollbar.value == 0.5f)
        {
            _handleAnimator.Play("Idle");
        }
        // GetNextAnimatorStateInfo names the state being transitioned into, so the scrollbar is
        // locked while moving towards ShowSwipe.
        if (_handleAnimator.GetNextAnimatorStateInfo(0).IsName("ShowSwipe"))
        {
            _scrollbar.interactable = false;
        }
        else
        {
            _scrollbar.interactable = true;
        }
    }

    public void OnChangePage(Scrollbar scrollbar)
    {
        if (_handleAnimator != null)
        {
            // Both slide bools are checked, so one drag past an edge turns a single page until
            // Update clears the bool. The slide still plays when there is no further page.
            if (scrollbar.value > 0.8f && !_handleAnimator.GetBool("SlideFromRight") && !_handleAnimator.GetBool("SlideFromLeft"))
            {
                if (_data.HasNextPage)
                {
                    _data.NextPage();
                }
                _handleAnimator.SetBool("SlideFromRight", true);
                _handleAnimator.SetBool("ShowSwipe", false);
            }
            else if (scrollbar.value < 0.2f && !_handleAnimator.GetBool("SlideFromLeft") && !_handleAnimator.GetBool("SlideFromRight"))
            {
                if (_data.HasPreviousPage)
                {
                    _data.PreviousPage();
                }
                _handleAnimator.SetBool("SlideFromLeft", true);
                _handleAnimator.SetBool("ShowSwipe", false);
            }
        }
    }

    public void UpdateData(IPagedList data)
    {
        _data = data;
    }
}
