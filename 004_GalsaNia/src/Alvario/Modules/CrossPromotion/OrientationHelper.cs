/*
 * Tracks screen orientation in static state shared by all callers. Each HasOrientationChanged call
 * moves the current value into OldOrientation, re-reads the orientation from the screen size, and
 * updates IsLandscape and IsPortrait only when it changed. The first call always reports a change,
 * because CurrentOrientation starts as Unknown.
 */
using UnityEngine;

namespace Alvario.Modules.CrossPromotion
{
    public class OrientationHelper
    {
        #region Enums
        public enum Orientation
        {
            Unknown,
            Landscape,
            Portrait
        }
        #endregion

        #region Properties
        public static Orientation CurrentOrientation { get; protected set; }
        public static Orientation OldOrientation { get; protected set; }

        public static bool OrientationHasChanged { get; protected set; }

        public static bool IsLandscape { get; protected set; }
        public static bool IsPortrait { get; protected set; }
        #endregion

        /// <summary>
        /// Intended for polling: two calls without a resize in between return true at most once.
        /// </summary>
        public static bool HasOrientationChanged()
        {
            OldOrientation = CurrentOrientation;
            CurrentOrientation = GetOrientation();

            OrientationHasChanged = (CurrentOrientation != OldOrientation);

            if (OrientationHasChanged)
            {
                if (CurrentOrientation == Orientation.Landscape)
                {
                    IsLandscape = true;
                    IsPortrait = false;
                }
                else if (CurrentOrientation == Orientation.Portrait)
                {
                    IsLandscape = false;
                    IsPortrait = true;
                }
            }

            return OrientationHasChanged;
        }

        public static Orientation GetOrientation()
        {
            // A square screen counts as landscape.
            return (Screen.width >= Screen.height) ? Orientation.Landscape : Orientation.Portrait;
        }
    }
}
