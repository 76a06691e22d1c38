/*
 * Initializable user service covering login, validation by credentials or a single identifier,
 * version checks, deletion and listing all users; it exposes the resulting User.
 */
using System;
using GalsaNia.Core.Application;
using UnityEngine;

namespace GalsaNia.Quatatia.User
{

    public interface IUserManager : IInitializable
    {
        void DeleteUser();
        void Login();
        void ValidateLogin(string username, string password);
        void ValidateLogin(string identifier);
        IUser User { get; }
        void ValidateVersion(Version GameVersion);

        void GetAllUsers();
    }
}
