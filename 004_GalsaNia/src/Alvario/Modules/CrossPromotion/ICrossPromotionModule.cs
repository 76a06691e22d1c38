using System;

namespace Alvario.Modules.CrossPromotion
{
    /// <summary>
    /// Inherits the IModule lifecycle from ModuleManager. The user id is a string, the game id an
    /// int, and the refresh cooldown is given in seconds as a float.
    /// </summary>
    public interface ICrossPromotionModule : Alvario.Modules.Core.IModule
    {
        /// <summary>
        /// Called when the cross promotion wall is opened.
        /// </summary>
        event Action OnOpenCrossPromotion;

        /// <summary>
        /// Called when the cross promotion wall is closed.
        /// </summary>
        event Action OnCloseCrossPromotion;

        /// <summary>
        /// Opens the cross promotion wall.
        /// </summary>
        void OpenCrossPromotion();

        /// <summary>
        /// Closes the cross promotion wall.
        /// </summary>
        void CloseCrossPromotion();

        /// <summary>
        /// Sets the user id.
        /// </summary>
        void SetUserID(string userID);

        /// <summary>
        /// Sets the game id.
        /// </summary>
        void SetGameID(int gameID);

        /// <summary>
        /// Set the cooldown between which the cross promo tiles can refresh. 
        /// </summary>
        void SetRefreshCooldownSeconds(float seconds);        
    }
}
