/*
 * Pops a UI element in and out by scaling. PopIn and PopOut reuse the scales captured in Awake,
 * with the two swapped for PopOut, so one tween plays in both directions. An optional time limit
 * triggers PopOut from Update. When the pop-out finishes, the object is destroyed or deactivated,
 * and DisappearedDelegate is notified.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects
{
  public class AppearingEffects : ScaleToEffect
  {

    public delegate void OnDisappearedDelegate(MonoBehaviour mb);

    public OnDisappearedDelegate DisappearedDelegate;

    public float PopInTime = 2.0f;

    public float PopOutTime = 1.0f;

    public bool DestroyAfterwards = true;

    private float InitialStartScale;
    private float InitialTargetScale;

    private bool _isClosing;

    private CanvasGroup _canvasGroup;

    /// <summary>
    /// -1 means no limit. Any other value counts down each frame, so 3 pops the element out after
    /// about three seconds, and any other value at or below zero does so on the next frame.
    /// </summary>
    public float AppeareanceTimeLimit = -1f;

    public void Awake()
    {
      transform.localScale = Vector3.zero;

      // Captured once so that repeated PopIn and PopOut calls always restore these values instead
      // of swapping already swapped ones.
      InitialStartScale = StartScale;
      InitialTargetScale = TargetScale;

      _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void PopIn()
    {
      if(_canvasGroup != null)
      {
        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;
      }

      _isClosing = false;
      gameObject.SetActive(true);

      TargetScale = InitialTargetScale;
      StartScale = InitialStartScale;
      // Clears a SelfDestruct or SetInactive left over from an earlier PopOut, so the pop-in does
      // not end by removing the element.
      TweenComplete = null;

      Run(PopInTime, LeanTweenType.easeOutElastic);
    }

    public void Update()
    {
      if(AppeareanceTimeLimit != -1f)
      {
        AppeareanceTimeLimit -= Time.deltaTime;
        if(AppeareanceTimeLimit <= 0f)
        {
          // Reset before popping out so the limit fires only once.
          AppeareanceTimeLimit = -1f;
          PopOut(DestroyAfterwards);
        }
      }
    }

    public void PopOut(bool destroyAfterwards = false)
    {
      if(_canvasGroup != null)
      {
        // Interaction is cut at once, so the element takes no clicks while it shrinks.
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
      }

      _isClosing = true;

      TargetScale = InitialStartScale;
      StartScale = InitialTargetScale;

      if(destroyAfterwards)
      {
        TweenComplete = SelfDestruct;
      }
      else
      {
        TweenComplete = SetInactive;
      }

      Run(PopOutTime, LeanTweenType.easeInElastic);
    }

    private void SelfDestruct()
    {
      _isClosing = false;
      // Unity defers the destruction to the end of the frame, so the delegate still receives a
      // usable reference.
      Destroy(gameObject);

      if(DisappearedDelegate != null)
      {
        DisappearedDelegate(this);
      }
    }

    private void SetInactive()
    {
      _isClosing = false;
      gameObject.SetActive(false);
      if(DisappearedDelegate != null)
      {
        DisappearedDelegate(this);
      }
    }

    public bool IsClosing(){
      return _isClosing;
    }
  }
}
