/*
 * Settings service, loaded as an IGraphLoader, that holds the current ISettings, two float volumes
 * and a camera toggle. Each account change requires a password, and SaveSettings takes a whole
 * ISettings object.
 */
using System.Collections.Generic;
using GalsaNia.Core.Resources;

namespace GalsaNia.Quatatia.Modules.Settings
{
    public interface ISettingsManager : IGraphLoader
    {
        ISettings Settings { get; set; }
        float MusicVolume { get; set; }
        float SFXVolume { get; set; }
        bool UseAlternativeCamera { get; set; }

        void ChangeEmail(string newMail, string password);
        void ChangePassword(string oldPassword, string newPassword);
        void DeleteAccount(string password);
        void SaveSettings(ISettings settings);
        IEnumerable<string> GetAvatars();
        void ChangeFriendFeatureEnabled(bool value);
    }
}
