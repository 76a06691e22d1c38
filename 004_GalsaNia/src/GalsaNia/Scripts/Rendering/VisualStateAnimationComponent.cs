/*
 * Each frame picks an animation state from the entity's state flags through BindedStates and asks
 * the AutoAnimationController on the same object to play it. The entity binding is looked up in
 * the parents during Start, so Update depends on Start having run.
 */
using System;
using GalsaNia.Animations;
using UnityEngine;

namespace GalsaNia.Scripts.Rendering
{
   [Serializable]
   public class StateAnimationBinding
   {
      public string VisualState;
      public string AnimationState;
      public StateAnimationBinding()
      {}
   }

   /// <summary>
   /// A simple implementation of binding the animation complex sprite to a visual state.
   /// Has to update every frame.
   /// </summary>
   [RequireComponent(typeof(AutoAnimationController))]
   public class VisualStateAnimationComponent : MonoBehaviour
   {
      public StateAnimationBinding[] BindedStates;

      private IVisualGameEntityBinding _entityBinding;
      private AutoAnimationController  _controller;
      private string _currentState;
      /// <summary>
      /// _currentState is the state the controller finished switching to; _targetState is the
      /// request still in flight.
      /// </summary>
      private string _targetState;

      public VisualStateAnimationComponent()
      {
      }

      public void Start()
      {
         _entityBinding = gameObject.GetComponentInParent<IVisualGameEntityBinding>();
         _controller    = gameObject.GetComponent<AutoAnimationController>();
      }

      public void Update()
      {
         var state = GetCurrentState();
         if (state != _currentState)
         {
            _targetState = state;
            // _currentState changes only when a COMPLETED result arrives, so until then the same
            // request is sent again every frame.
            _controller.SetVisualState(_targetState, OnVisualStateSet, false);
         }
      }

      private void OnVisualStateSet(AnimationResult result)
      {
         if (result == AnimationResult.COMPLETED)
         {
            _currentState = _targetState;
         }
      }

      private string GetCurrentState()
      {
         // The first binding whose flag is set wins; "default" is returned when none match or the
         // array is empty.
         foreach(var state in BindedStates)
         {
            if (_entityBinding.HasStateFlag(state.VisualState))
               return state.AnimationState;
         }
         return "default";
      }
   }
}
