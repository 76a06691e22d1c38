/*
 * Implements a paged, wrapping scroll view in which the direct children of this object sit one
 * view-size apart in a row or column. They move together by drag deltas and inertia, and any child
 * that drifts more than half the strip's length from the view's center is moved to the other end
 * and handed to UpdateItem, so subclasses can refill it. Input comes from a ReliableSwipeControl
 * coroutine that calls back into OnBeginSwipeDrag, OnSwipeDrag, OnEndSwipeDrag and OnSwipe.
 * OnSwipe schedules SwipingCoroutine, which at the end of the frame picks the neighbouring child
 * as the cached current content. The `content` property is that cached child or, failing that, the
 * active child nearest the view, and bounds, scrollbars, normalized positions and the
 * value-changed event are all computed against it. LateUpdate applies elastic or inertial motion
 * when not dragging, and the Locked, Blocked and InputDisable flags combine into one lock that
 * starts or stops the swipe coroutine whenever it flips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GalsaNia.Scripts.UI
{
  /// <summary>
  /// Registers itself for a canvas layout rebuild in OnEnable, so Rebuild can refresh bounds and
  /// scrollbars after layout; drag input arrives from the swipe coroutine, not from the
  /// EventSystems drag interfaces.
  /// </summary>
  [RequireComponent(typeof(RectTransform))]
  public class WrappedScrollView : UIBehaviour, ICanvasElement, IScrollHandler
  {
    #region Variables

    /// <summary>
    /// Three independent reasons to lock; the Locked getter ORs them, so clearing one while another
    /// is still set keeps input stopped.
    /// </summary>
    private bool _locked;
    private bool _blocked;
    private bool _inputDisable;

    public int NextPageThreshold;
    #endregion


    #region Methods

    [Serializable]
    public class ScrollRectEvent : UnityEvent<Vector2> { }

    /// <summary>
    /// Each of the three setters compares the combined lock before and after the write and calls
    /// RefreshSwipeLock only on a flip. For example, setting Locked to false while Blocked is true
    /// leaves the combined value true and does nothing.
    /// </summary>
    public bool Locked
    {
      get { return _locked || this.Blocked || this.InputDisable; }
      set
      {
        var oldVal = this.Locked;
        _locked = value;
        if (oldVal != this.Locked) {
          this.RefreshSwipeLock();
        }
      }
    }

    /// <summary>
    /// Same flip check as Locked; setting this while another flag already locks the view leaves the
    /// swipe coroutine as it is.
    /// </summary>
    public bool Blocked
    {
      get { return _blocked; }
      set
      {
        var oldVal = this.Locked;
        _blocked = value;
        if (oldVal != this.Locked) {
          this.RefreshSwipeLock();
        }
      }
    }

    public bool InputDisable
    {
      get { return _inputDisable; }
      set
      {
        var oldVal = this.Locked;
        _inputDisable = value;
        if (oldVal != this.Locked) {
          this.RefreshSwipeLock();
        }
      }
    }

    /// <summary>
    /// Disabled is checked next to Locked when swipe input is started or refreshed, in
    /// SwipingCoroutine and in IsActive.
    /// </summary>
    public enum MovementType
    {
      Unrestricted, // Unrestricted movement -- can scroll forever
      Elastic, // Restricted but flexible -- can go past the edges, but springs back in place
      Clamped, // Restricted movement where it's not possible to go past the edges
      Disabled,
    }

    /// <summary>
    /// Both axes default to true and are not serialized; Start, ResetChildPositions and WrapContent
    /// use the horizontal layout whenever m_Horizontal is true, so a vertical pager needs
    /// horizontal set to false.
    /// </summary>
    protected bool m_Horizontal = true;
    protected bool m_Vertical = true;
    [SerializeField]
    private MovementType m_MovementType = MovementType.Elastic;
    [SerializeField]
    private float m_Elasticity = 0.1f; // Only used for MovementType.Elastic
    [SerializeField]
    private bool m_Inertia = true;
    [SerializeField]
    private float m_DecelerationRate = 0.135f; // Only used when inertia is enabled
    [SerializeField]
    private float m_ScrollSensitivity = 1.0f;
    [SerializeField]
    private Scrollbar m_HorizontalScrollbar;
    [SerializeField]
    private Scrollbar m_VerticalScrollbar;

    [SerializeField]
    private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

    private RectTransform m_ViewRect;
    [SerializeField]
    protected RectTransform content
    {
      get
      {
        return this.GetCurrentContent();
      }
    }

    /// <summary>
    /// Both bounds are in the view's local space and are refreshed by UpdateBounds.
    /// </summary>
    private Bounds m_ContentBounds;
    private Bounds m_ViewBounds;

    private Vector2 m_Velocity;
    public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

    private bool m_Dragging;

    /// <summary>
    /// Set by SwipingCoroutine to the neighbour being swiped to and cleared only by
    /// ResetCachedContents; GetCurrentContent ignores it once its GameObject is inactive.
    /// </summary>
    private RectTransform _cachedFastSwipeContent;
    private ReliableSwipeControl SwipeControl = new ReliableSwipeControl();
    protected float _dragDeltaTime;
    /// <summary>
    /// Handle of the swipe-input coroutine; null means it is not running, which EnableOwnSwipe
    /// checks so a second one is never started.
    /// </summary>
    private Coroutine _reliableSwiping;
    /// <summary>
    /// Non-null while a swipe is being evaluated; OnSwipe drops new swipes until SwipingCoroutine
    /// clears it.
    /// </summary>
    private Coroutine _swipingCoroutine;
    private Camera _m_viewCam;
    private Camera m_viewCam
    {
      // Looks up the GameObject named "UICamera" once and caches its Camera; it is used to map
      // screen points into the view rect.
      get
      {
        if (_m_viewCam == null) {
          var go = GameObject.Find("UICamera");
          _m_viewCam = go.GetComponent<Camera>();
        }
        return _m_viewCam;
      }
    }

    /// <summary>
    /// Sum of drag deltas since the drag began, reset at begin and end; OnSwipeDrag uses it to cap
    /// one drag at about half the view width.
    /// </summary>
    private Vector2 _draggedDeltaSinceDragStart = Vector2.zero;

    /// <summary>
    /// Set when a swipe is accepted or by StopMovement; the next LateUpdate skips inertia and
    /// elastic motion, then clears it.
    /// </summary>
    private bool _swipeTriggered;
    private SwipeTrigger _lastDirection;
    /// <summary>
    /// True while the absolute x velocity exceeds 50 units per second. Together with
    /// _directionChanged it rejects a reversed swipe or drag during momentum.
    /// </summary>
    private bool _moving;
    private bool _directionChanged;
    /// <summary>
    /// Set by OnSwipe and cleared by WrapContent when any child wraps; while set, OnBeginSwipeDrag
    /// refuses new drags.
    /// </summary>
    private bool _waitForNextPage;

    public bool Moving => _moving;

    public bool WaitForNextPage => _waitForNextPage;

    // The offset from handle position to mouse down position
    private Vector2 m_PointerStartLocalCursor = Vector2.zero;
    private Vector2 m_ContentStartPosition = Vector2.zero;

    /// <summary>
    /// Previous values used to fire onValueChanged and update scrollbars only when something
    /// actually changed.
    /// </summary>
    private Vector2 m_PrevPosition = Vector2.zero;

    private Bounds m_PrevContentBounds = new Bounds();
    private Bounds m_PrevViewBounds = new Bounds();

    /// <summary>
    /// Reused buffer for content corners in GetBounds, avoiding an allocation per call.
    /// </summary>
    private readonly Vector3[] m_Corners = new Vector3[4];
    #endregion

    #region WrappedScroll rect

    /// <summary>
    /// Spacing between pages. The default is replaced in Start by the view width or height, e.g. a
    /// horizontal view with sizeDelta 720x1280 gives 720.
    /// </summary>
    private int itemSize = 100 ;
    protected List<RectTransform> mChildren = new List<RectTransform>();

    protected override void Start()
    {
      base.Start();

      // m_ViewRect is set in OnEnable, which Unity runs before Start, so this reads this object's
      // own RectTransform; the cast truncates fractions.
      itemSize = (int)(this.horizontal ? m_ViewRect.sizeDelta.x : m_ViewRect.sizeDelta.y);

      SortAlphabetically();
      WrapContent();
    }

    [ContextMenu("Sort Based on Scroll Movement")]
    public void SortBasedOnScrollMovement(bool reset = true)
    {
      mChildren.Clear();
      for (int i = 0; i < this.transform.childCount; ++i) {
        mChildren.Add(this.transform.GetChild(i).GetComponent<RectTransform>());
      }

      if (m_Horizontal) {
        mChildren.Sort(Sorting.SortHorizontal);
      } else {
        mChildren.Sort(Sorting.SortVertical);
      }

      if (reset) {
        ResetChildPositions();
      }
    }

    [ContextMenu("Sort Alphabetically")]
    public void SortAlphabetically()
    {
      mChildren.Clear();
      for (int i = 0; i < this.transform.childCount; ++i) {
        mChildren.Add(this.transform.GetChild(i).GetComponent<RectTransform>());
      }
      mChildren.Sort(Sorting.SortByName);
      ResetChildPositions();
    }

    protected void ResetChildPositions()
    {
      // Horizontally, child i goes to x = (i - 1) * itemSize with y kept. For example, itemSize
      // 720 and four children give x = -720, 0, 720, 1440. Vertically, child i goes to y = -(i *
      // itemSize). In both layouts the first child (i = 0) is deactivated.
      for (int i = 0; i < mChildren.Count; ++i) {
        RectTransform t = mChildren[i];
        t.anchoredPosition = m_Horizontal ? new Vector3((i - 1) * itemSize, t.anchoredPosition.y, 0f) : new Vector3(t.anchoredPosition.x, -(i * itemSize), 0f);

        if (i - 1 < 0) {
          t.gameObject.SetActive(false);
        }
      }
    }

    private void MoveChildren(Vector2 offset)
    {
      // The disabled axis is zeroed so movement stays on the paging axis.
      if (!m_Horizontal)
        offset.x = 0;

      if (!m_Vertical)
        offset.y = 0;

      for (int i = 0; i < mChildren.Count; ++i) {
        RectTransform child = mChildren[i];
        child.anchoredPosition += offset;
      }
      // Wrapping in the same call recycles children that slid past the strip edge before anything
      // reads their positions.
      WrapContent();
    }

    public virtual void WrapContent()
    {
      // Half the strip length. For example, itemSize 720 and 4 children give 1440, so a child is
      // moved by 2880, one full strip.
      float extents = itemSize * mChildren.Count * 0.5f;

      Vector3[] viewRectCorners = new Vector3[4];
      m_ViewRect.GetWorldCorners(viewRectCorners);
      // The view corners are converted into this transform's space, so distances compare with the
      // children's local positions; the center is the midpoint of corners 0 and 2.
      for (int i = 0; i < 4; i++) {
        Vector3 v = viewRectCorners[i];
        v = this.transform.InverseTransformPoint(v);
        viewRectCorners[i] = v;
      }

      Vector3 viewRectCenter = Vector3.Lerp(viewRectCorners[0], viewRectCorners[2], 0.5f);

      if (m_Horizontal) {
        for (int i = 0; i < mChildren.Count; ++i) {
          RectTransform child = mChildren[i];

          float distance = child.localPosition.x - viewRectCenter.x;

          // A child more than extents left of center jumps a full strip forward and is reported as
          // NEXT. For example, with the center at 0, a child at -1500 moves to 1380. Its local y
          // and z are reset to 0.
          if (distance < -extents) {
            _waitForNextPage = false;
            child.localPosition = new Vector3(child.localPosition.x + extents * 2f, 0f, 0f);
            distance = child.localPosition.x - viewRectCenter.x;
            UpdateItem(child, i, ScrollDirection.NEXT);
          } else if (distance > extents) {
            _waitForNextPage = false;
            child.localPosition = new Vector3(child.localPosition.x - extents * 2f, 0f, 0f);
            distance = child.localPosition.x - viewRectCenter.x;
            UpdateItem(child, i, ScrollDirection.PREV);
          }
        }
      } else {
        float topExtent = viewRectCorners[0].y - itemSize;
        float bottomExtent = viewRectCorners[2].y + itemSize;
        for (int i = 0; i < mChildren.Count; ++i) {
          RectTransform child = mChildren[i];
          float distance = child.localPosition.y - viewRectCenter.y;

          // Y grows upward while pages are laid out downward, so the direction mapping is the
          // reverse of the horizontal case. Vertical wraps also clear _waitForNextPage.
          if (distance < -extents) {
            _waitForNextPage = false;
            child.localPosition = new Vector3(0f, child.localPosition.y + extents * 2f, 0f);
            distance = child.localPosition.y - viewRectCenter.y;
            UpdateItem(child, i, ScrollDirection.PREV);
          } else if (distance > extents) {
            _waitForNextPage = false;
            child.localPosition = new Vector3(0f, child.localPosition.y - extents * 2f, 0f);
            distance = child.localPosition.y - viewRectCenter.y;
            UpdateItem(child, i, ScrollDirection.NEXT);
          }
        }
      }
    }

    private RectTransform GetClosestChild()
    {
      // Compares world positions, so the child whose pivot is nearest the view's pivot wins.
      // Inactive children are skipped, so the child hidden by ResetChildPositions is never chosen;
      // the result is null when none are active.
      Vector2 viewTarget = m_ViewRect.position;

      float closestDistance = float.MaxValue;
      RectTransform closestChild = null;
      int c_cloesetIndex = 0;
      for (int i = 0, imax = mChildren.Count; i < imax; ++i) {
        RectTransform child = mChildren[i];
        float distance = Vector2.Distance(child.position, viewTarget);
        if (distance < closestDistance && child.gameObject.activeSelf) {
          closestDistance = distance;
          closestChild = child;
          c_cloesetIndex = i;
        }
      }
      return closestChild;
    }

    private RectTransform GetCurrentContent()
    {
      // With no children there is no content, which makes IsActive false and LateUpdate return
      // early.
      if (this.mChildren.Count == 0) {
        return null;
      }

      var content = this._cachedFastSwipeContent;
      if (content == null || content.gameObject.activeSelf == false) {
        content = this.GetClosestChild();
      }

      return content;
    }

    /// <summary>
    /// Hook for subclasses; WrapContent calls it after the item has already been moved, passing its
    /// index in mChildren and the wrap direction.
    /// </summary>
    protected virtual bool UpdateItem(RectTransform item, int index, ScrollDirection dir)
    {
      // return true to update position
      return true;
    }

    #endregion

    #region Own WrappedScrollRect

    protected void ResetCachedContents()
    {
      // Called from OnEnable so a swipe target from an earlier activation cannot become content.
      this._cachedFastSwipeContent = null;
    }

    private IEnumerator SwipingCoroutine(SwipeTrigger trigger)
    {
      // Waiting until the end of the frame lets the current frame's drag movement and wrapping
      // finish before the nearest child is chosen.
      yield return new WaitForEndOfFrame();

      // didn't started swipe yet
      if (this.Locked == false && m_MovementType != WrappedScrollView.MovementType.Disabled) {

        _directionChanged = trigger != _lastDirection;
        // prevents swipe if momentum
        if ((_moving && _directionChanged) || trigger == SwipeTrigger.None) {
          this._swipingCoroutine = null;
          yield break;
        }

        var content = this.GetClosestChild();
        int index = 0;
        // && binds tighter than ||, so this reads (horizontal and Right) or (vertical and Down);
        // those pick the next list entry, and any other trigger picks the previous one.
        if (horizontal && trigger == SwipeTrigger.Right || !horizontal && trigger == SwipeTrigger.Down) {
          this.SortBasedOnScrollMovement(false);

          index = mChildren.IndexOf(content);
          // If the nearest child is not found (index -1) or sits at the list end, no neighbour
          // exists and the cache is left unchanged.
          if (index >= 0 && index < mChildren.Count - 1) {
            content = mChildren[index + 1];
            this._cachedFastSwipeContent = content;
          }
        } else {
          this.SortBasedOnScrollMovement(false);

          index = mChildren.IndexOf(content);
          if (index < mChildren.Count && index > 0) {
            content = mChildren[index - 1];
            this._cachedFastSwipeContent = content;
          }
        }

        _lastDirection = trigger;
        // Makes the following LateUpdate skip inertia, so momentum from the drag does not carry
        // past the chosen page.
        _swipeTriggered = true;
      }

      // Reached on the locked path too, so a swipe arriving while locked is not left blocking
      // later ones.
      _swipingCoroutine = null;
      yield return null;
    }

    private void OnSwipe(SwipeTrigger trigger)
    {
      // Only one swipe evaluation can run at a time. _waitForNextPage blocks new drags until a
      // wrap clears it.
      if (this._swipingCoroutine == null) {
        _waitForNextPage = true;
        _swipingCoroutine = StartCoroutine(this.SwipingCoroutine(trigger));
      }
    }

    private void RefreshSwipeLock()
    {
      // Called from the flag setters whenever the combined lock flips.
      if (this.Locked || m_MovementType == WrappedScrollView.MovementType.Disabled) {
        this.DisableOwnSwipe();
      } else {
        this.EnableOwnSwipe();
      }
    }

    public void EnableOwnSwipe()
    {
      // The swipe axis is updated on every call, even when the coroutine is already running.
      SwipeControl.SwipeType = horizontal ? SwipeDirection.Horizontal : SwipeDirection.Vertical;

      // When the object is inactive nothing starts here; OnEnable calls this again once the object
      // is enabled.
      if (this.isActiveAndEnabled && _reliableSwiping == null) {
        _reliableSwiping = StartCoroutine(this.SwipeControl.SwipeInput(OnSwipe, PositionCheck,
          OnBeginSwipeDrag, OnSwipeDrag, OnEndSwipeDrag));
      }
    }

    public void DisableOwnSwipe()
    {
      // OnEndSwipeDrag is called after stopping, so an interrupted drag does not leave m_Dragging
      // set.
      if (this._reliableSwiping != null) {
        StopCoroutine(_reliableSwiping);
        _reliableSwiping = null;
        OnEndSwipeDrag();
      }
    }

    public bool PositionCheck(Vector2 input)
    {
      // Passed to the swipe control; true when the screen point lies inside the view rect as seen
      // from the UI camera.
      bool isInPosition = RectTransformUtility.RectangleContainsScreenPoint(m_ViewRect, input, m_viewCam);
      return isInPosition;
    }

    protected override void OnEnable()
    {
      base.OnEnable();

      if (this.Locked == false && m_MovementType != WrappedScrollView.MovementType.Disabled) {
        this.EnableOwnSwipe();
      }

      this.ResetCachedContents();

      var transform = base.transform;

      // The view is this object's own RectTransform; the children are the pages inside it.
      m_ViewRect = transform as RectTransform;

      if (m_HorizontalScrollbar != null)
        m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
      if (m_VerticalScrollbar != null)
        m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);

      // Forcing a canvas update before registering lets Rebuild at PostLayout compute bounds from
      // current layout.
      Canvas.ForceUpdateCanvases();
      CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
    }

    protected override void OnDisable()
    {
      this.DisableOwnSwipe();

      // The swipe coroutine is stopped before the base call; the scrollbar listeners added in
      // OnEnable are removed here.
      base.OnDisable();

      if (m_HorizontalScrollbar != null)
        m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
      if (m_VerticalScrollbar != null)
        m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
    }

    public override bool IsActive()
    {
      // All four conditions must hold; a view with no children or no active child is never active.
      return this.m_MovementType != WrappedScrollView.MovementType.Disabled && !this.Locked && base.IsActive() && this.content != null;
    }

    public void StopMovement()
    {
      // Restarting the swipe input ends any drag in progress. With velocity zeroed and
      // _swipeTriggered set, the next LateUpdate applies no motion.
      this.DisableOwnSwipe();
      _swipeTriggered = true;
      this.m_Velocity = Vector2.zero;
      this.EnableOwnSwipe();
    }

    public void OnScroll(PointerEventData data)
    {
      if (!IsActive())
        return;

      Vector2 delta = data.delta;
      delta.y *= -1f;
      // On a single-axis view the larger wheel component is folded into that axis and the other is
      // zeroed; y is negated first.
      if (this.vertical && !this.horizontal) {
        if (Math.Abs(delta.x) > Math.Abs(delta.y))
          delta.y = delta.x;
        delta.x = 0;
      }
      if (this.horizontal && !this.vertical) {
        if (Math.Abs(delta.y) > Math.Abs(delta.x))
          delta.x = delta.y;
        delta.y = 0;
      }

      UpdateBounds();
    }

    private void OnBeginSwipeDrag(Vector2 position)
    {

      // Drags are ignored while momentum is reversing, while inactive, or while OnSwipe is waiting
      // for a wrap to finish the previous page.
      if (_moving && _directionChanged) {
        return;
      }

      if (!IsActive() || _waitForNextPage) {
        return;
      }

      m_PointerStartLocalCursor = Vector2.zero;
      RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ViewRect, position, m_viewCam, out m_PointerStartLocalCursor);
      // The start position is taken from whichever child is current at this moment.
      m_ContentStartPosition = content.anchoredPosition;
      m_Dragging = true;
      _draggedDeltaSinceDragStart = Vector2.zero;
      UpdateBounds();
    }

    private void OnEndSwipeDrag()
    {
      // Clearing m_Dragging hands motion back to LateUpdate's inertia and elastic logic.
      m_Dragging = false;
      _dragDeltaTime = 0f;
      _draggedDeltaSinceDragStart = Vector2.zero;
    }

    private void OnSwipeDrag(Vector2 position, Vector2 deltaPosition)
    {
      if (_moving && _directionChanged) {
        return;
      }

      if (!IsActive()) {
        return;
      }

      if (m_ViewRect == null || m_viewCam == null) {
        return;
      }

      var localPoint = Vector2.zero;
      // A point that cannot be mapped into the view rect is dropped without being added to the
      // accumulated delta.
      if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ViewRect, position, m_viewCam, out localPoint)) {
        return;
      }

      _draggedDeltaSinceDragStart += deltaPosition;
      _dragDeltaTime += Time.deltaTime;

      // force to use only one item per scroll
      if (Mathf.Abs(_draggedDeltaSinceDragStart.x) > m_ViewBounds.extents.x) {
        return;
      }

      MoveChildren(deltaPosition);



      // The event fires only when bounds or content position differ from the snapshot taken by
      // UpdatePrevData.
      if (m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || content.anchoredPosition != m_PrevPosition) {
        UpdateScrollbars(deltaPosition);
        m_OnValueChanged.Invoke(normalizedPosition);
        UpdatePrevData();
      }
      UpdateBounds();
    }

    protected virtual void LateUpdate()
    {
      if (!content)
        return;

      float deltaTime = Time.unscaledDeltaTime;
      Vector2 offset = CalculateOffset(Vector2.zero);
      // The momentum flag is refreshed each frame from the x velocity alone.
      _moving = m_Velocity.x > 50f || m_Velocity.x < -50f;

      // Offsets and velocities that round to zero at two decimals are snapped to zero, so the
      // motion loop stops instead of creeping.
      if (Math.Round(offset.x, 2) == 0f && Math.Round(offset.y, 2) == 0f) {
        offset = Vector2.zero;
      }
      if (Math.Round(m_Velocity.x, 2) == 0f && Math.Round(m_Velocity.y, 2) == 0f) {
        m_Velocity = Vector2.zero;
      }

      // Motion runs only after the user lets go and when there is an edge offset or velocity left,
      // and it is skipped on the frame a swipe was accepted.
      if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero)) {
        if (!_swipeTriggered) {
          Vector2 position = content.anchoredPosition;
          for (int axis = 0; axis < 2; axis++) {
            // Apply spring physics if movement is elastic and content has an offset from the view.
            if (m_MovementType == MovementType.Elastic && offset[axis] != 0) {
              float speed = m_Velocity[axis];
              position[axis] = Mathf.SmoothDamp(content.anchoredPosition[axis], content.anchoredPosition[axis] + offset[axis], ref speed, m_Elasticity, Mathf.Infinity, deltaTime);
              m_Velocity[axis] = speed;
            }
            // Else move content according to velocity with deceleration applied.
            else if (m_Inertia) {
              // Frame-rate independent decay. For example, at 60 fps, 0.135^(1/60) ≈ 0.967, so a
              // velocity of 1000 drops to about 967 after one frame and to 135 after one second;
              // below 1 it snaps to 0.
              m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, deltaTime);
              if (Mathf.Abs(m_Velocity[axis]) < 1)
                m_Velocity[axis] = 0;
              position[axis] += m_Velocity[axis] * deltaTime;
            }
            // If we have neither elaticity or friction, there shouldn't be any velocity.
            else {
              m_Velocity[axis] = 0;
            }
          }

          // The computed position only feeds the Clamped offset; children are moved by velocity
          // times deltaTime through MoveChildren, which also wraps them.
          if (m_Velocity != Vector2.zero) {
            if (m_MovementType == MovementType.Clamped) {
              offset = CalculateOffset(position - content.anchoredPosition);
              position += offset;
            }

            if (m_MovementType == MovementType.Disabled) {
              m_Velocity = Vector2.zero;
              return;
            }

            MoveChildren(m_Velocity * deltaTime);
          }
        }
      }


      if (m_Dragging && m_Inertia) {
        // Scale the velocity so that it is consistent.
        Vector3 newVelocity = (content.anchoredPosition - m_PrevPosition) / deltaTime;
        m_Velocity = Vector3.Lerp(m_Velocity, newVelocity, deltaTime * 10);
      }

      UpdateBounds();
      if (m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || content.anchoredPosition != m_PrevPosition) {
        UpdateScrollbars(offset);
        m_OnValueChanged.Invoke(normalizedPosition);
        UpdatePrevData();
      }

      // The swipe skip lasts exactly one LateUpdate.
      _swipeTriggered = false;
    }

    private void UpdatePrevData()
    {
      // A null content records a zero position, so the next comparison against a real content
      // position counts as a change.
      if (content == null)
        m_PrevPosition = Vector2.zero;
      else
        m_PrevPosition = content.anchoredPosition;
      m_PrevViewBounds = m_ViewBounds;
      m_PrevContentBounds = m_ContentBounds;
    }

    private void UpdateScrollbars(Vector2 offset)
    {
      if (m_HorizontalScrollbar) {

        // The visible fraction is shrunk by any over-scroll offset. For example, a view 720 wide
        // over content 2880 wide with zero offset gives a size of 0.25.
        m_HorizontalScrollbar.size = Mathf.Clamp01((m_ViewBounds.size.x - Mathf.Abs(offset.x)) / m_ContentBounds.size.x);

        m_HorizontalScrollbar.value = horizontalNormalizedPosition;
      }

      if (m_VerticalScrollbar) {
        m_VerticalScrollbar.size = Mathf.Clamp01((m_ViewBounds.size.y - Mathf.Abs(offset.y)) / m_ContentBounds.size.y);
        m_VerticalScrollbar.value = verticalNormalizedPosition;
      }
    }

    public Vector2 normalizedPosition
    {
      get
      {
        return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
      }
      set
      {
        SetHorizontalNormalizedPosition(value.x);
        SetVerticalNormalizedPosition(value.y);
      }
    }

    public float horizontalNormalizedPosition
    {
      get
      {
        // Content no larger than the view reports 1 or 0 depending on which side it sits, avoiding
        // a division by zero or a negative range.
        if (m_ContentBounds.size.x <= m_ViewBounds.size.x) {
          return (m_ViewBounds.min.x > m_ContentBounds.min.x) ? 1 : 0;
        }
        // The view's left edge distance into the scrollable range, clamped to 0..1. For example,
        // content min -720 and width 2880 with view min 0 and width 720 give 720 / 2160 ≈ 0.33.
        return Mathf.Min(1, Mathf.Max(0, (m_ViewBounds.min.x - m_ContentBounds.min.x) / (m_ContentBounds.size.x - m_ViewBounds.size.x)));
      }
      set
      {
        SetHorizontalNormalizedPosition(value);
      }
    }

    public float verticalNormalizedPosition
    {
      get
      {
        if (m_ContentBounds.size.y <= m_ViewBounds.size.y) {
          return (m_ViewBounds.min.y > m_ContentBounds.min.y) ? 1 : 0;
        }
        // Same mapping as the horizontal case, using y extents.
        return Mathf.Min(1, Mathf.Max(0, (m_ViewBounds.min.y - m_ContentBounds.min.y) / (m_ContentBounds.size.y - m_ViewBounds.size.y)));
      }
      set
      {
        SetVerticalNormalizedPosition(value);
      }
    }

    private void SetHorizontalNormalizedPosition(float value)
    {
      UpdateBounds();
      // Inverts the normalized mapping to find where the content's min edge must be, then moves
      // every child by the difference.
      float newX = m_ViewBounds.min.x - value * (m_ContentBounds.size.x - m_ViewBounds.size.x);

      var pos = content.anchoredPosition;
      pos.x += newX - m_ContentBounds.min.x;

      // Changes of 0.01 or less are ignored, so scrollbar callbacks echoing the current value do
      // not move children or kill velocity.
      if (Mathf.Abs(content.anchoredPosition.x - pos.x) > 0.01f) {
        MoveChildren(new Vector2(newX - m_ContentBounds.min.x, 0f));
        m_Velocity.x = 0f;
      }
    }

    private void SetVerticalNormalizedPosition(float value)
    {
      UpdateBounds();
      // Vertical counterpart of the horizontal setter, using the same 0.01 threshold and zeroing
      // only y velocity.
      float newY = m_ViewBounds.min.y - value * (m_ContentBounds.size.y - m_ViewBounds.size.y);
      var pos = content.anchoredPosition;
      pos.y += newY - m_ContentBounds.min.y;
      if (Mathf.Abs(content.anchoredPosition.y - pos.y) > 0.01f) {
        MoveChildren(new Vector2(0, newY - m_ContentBounds.min.y));
        m_Velocity.y = 0f;
      }
    }

    private static float RubberDelta(float overStretching, float viewSize)
    {
      // Resistance grows with overstretch and never reaches the view size, keeping the sign. For
      // example, 100 over a 720 view gives about 51.
      return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);
    }

    protected void UpdateBounds()
    {
      // View bounds come from the view rect in its own local space; content bounds come from the
      // current child's corners.
      m_ViewBounds = new Bounds(m_ViewRect.rect.center, m_ViewRect.rect.size);
      m_ContentBounds = this.GetBounds();

      if (content == null)
        return;

      // Make sure content bounds are at least as large as view by adding padding if not.
      // One might think at first that if the content is smaller than the view, scrolling should be allowed.
      // However, that's not how scroll views normally work.
      // Scrolling is *only* possible when content is *larger* than view.
      // We use the pivot of the content rect to decide in which directions the content bounds should be expanded.
      // E.g. if pivot is at top, bounds are expanded downwards.
      // This also works nicely when ContentSizeFitter is used on the content.
      Vector3 contentSize = m_ContentBounds.size;
      Vector3 contentPos = m_ContentBounds.center;
      // Content smaller than the view is padded to the view size, with the pivot choosing the grow
      // direction. For example, a width of 500 in a 720 view with pivot.x 0 gives excess 220, and
      // the center moves right by 110, so the padding extends rightward.
      Vector3 excess = m_ViewBounds.size - contentSize;
      if (excess.x > 0 && this.horizontal) {
        contentPos.x -= excess.x * (content.pivot.x - 0.5f);
        contentSize.x = m_ViewBounds.size.x;
      }
      if (excess.y > 0 && this.vertical) {
        contentPos.y -= excess.y * (content.pivot.y - 0.5f);
        contentSize.y = m_ViewBounds.size.y;
      }

      m_ContentBounds.size = contentSize;
      m_ContentBounds.center = contentPos;
    }

    private Bounds GetBounds()
    {
      // Without content this returns empty bounds at the origin, which the normalized positions
      // treat as content no larger than the view.
      if (content == null)
        return new Bounds();

      var vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
      var vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

      var viewWorldToLocalMatrix = m_ViewRect.worldToLocalMatrix;
      // The four world corners are mapped into view space and their min and max form an
      // axis-aligned box, so rotated or scaled content is still covered.
      content.GetWorldCorners(m_Corners);

      for (int j = 0; j < 4; j++) {
        Vector3 v = viewWorldToLocalMatrix.MultiplyPoint3x4(m_Corners[j]);
        vMin = Vector3.Min(v, vMin);
        vMax = Vector3.Max(v, vMax);
      }

      var bounds = new Bounds(vMin, Vector3.zero);
      bounds.Encapsulate(vMax);
      return bounds;
    }

    private Vector3 CalculateOffset(Vector2 delta)
    {
      Vector3 offset = Vector3.zero;
      // Unrestricted content never needs correcting, so the offset is zero.
      if (m_MovementType == MovementType.Unrestricted)
        return offset;

      Vector2 min = m_ContentBounds.min;
      Vector2 max = m_ContentBounds.max;

      if (m_Horizontal) {
        min.x += delta.x;
        max.x += delta.x;
        // The offset is how far the content must move to close a gap at a view edge. For example,
        // a content min.x of 50 against a view min.x of 0 gives -50; the left gap is checked
        // before the right.
        if (min.x > m_ViewBounds.min.x) {
          offset.x = m_ViewBounds.min.x - min.x;
        } else if (max.x < m_ViewBounds.max.x) {
          offset.x = m_ViewBounds.max.x - max.x;
        }
      }

      if (m_Vertical) {
        min.y += delta.y;
        max.y += delta.y;
        // Vertically the top gap is checked first, then the bottom.
        if (max.y < m_ViewBounds.max.y) {
          offset.y = m_ViewBounds.max.y - max.y;
        } else if (min.y > m_ViewBounds.min.y) {
          offset.y = m_ViewBounds.min.y - min.y;
        }
      }

      return offset;
    }

    /// <summary>
    /// The direction in which an item is wrapped around
    /// </summary>
    protected enum ScrollDirection
    {
      /// <summary>
      /// The values mark the wrap direction reported to UpdateItem: -1 for PREV and +1 for NEXT.
      /// </summary>
      PREV = (-1),
      NEXT = (1),
    };

    #region ICanvasElement

    Transform ICanvasElement.transform
    {
      get
      {
        return this.transform;
      }
    }

    bool ICanvasElement.IsDestroyed()
    {
      return base.IsDestroyed();
    }

    public Scrollbar horizontalScrollbar
    {
      get
      {
        return m_HorizontalScrollbar;
      }
      set
      {
        // The listener is moved from the old scrollbar to the new one, so only the current
        // scrollbar drives the normalized position.
        if (m_HorizontalScrollbar)
          m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
        m_HorizontalScrollbar = value;
        if (m_HorizontalScrollbar)
          m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
      }
    }


    public Scrollbar verticalScrollbar
    {
      get
      {
        return m_VerticalScrollbar;
      }
      set
      {
        // Same listener handover as the horizontal scrollbar.
        if (m_VerticalScrollbar)
          m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
        m_VerticalScrollbar = value;
        if (m_VerticalScrollbar)
          m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
      }
    }


    public ScrollRectEvent onValueChanged
    {
      get { return m_OnValueChanged; }
      set { m_OnValueChanged = value; }
    }

    public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
    public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
    public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
    public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
    public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
    public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
    public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }

    public virtual void Rebuild(CanvasUpdate executing)
    {
      // Only the PostLayout pass is handled, when child rects have their final sizes.
      if (executing != CanvasUpdate.PostLayout)
        return;

      UpdateBounds();

      UpdateScrollbars(Vector2.zero);
      UpdatePrevData();
    }

    /// <summary>
    /// Nothing is needed after layout or graphics passes; Rebuild does all the work at PostLayout.
    /// </summary>
    public void LayoutComplete()
    { }

    public void GraphicUpdateComplete()
    { }

    #endregion

    #endregion
  }
}
