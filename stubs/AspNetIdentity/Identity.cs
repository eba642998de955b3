// Plain in-memory stand-in for ASP.NET Identity (Microsoft.AspNet.Identity and its
// EntityFramework store), a sign-in service not served here. Only the members GlobalFunctions
// calls; users, passwords, emails and roles live for the process and are shared by every store.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNet.Identity.EntityFramework;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUser
    {
        public IdentityUser()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; set; }
        public string UserName { get; set; }
        internal string Email;
        internal string Password;
        internal readonly List<string> Roles = new List<string>();
    }

    public class UserStore<TUser> where TUser : IdentityUser
    {
        internal static readonly List<TUser> Users = new List<TUser>();
    }
}

namespace Microsoft.AspNet.Identity
{
    public class IdentityResult
    {
        public IdentityResult(bool succeeded)
        {
            Succeeded = succeeded;
        }

        /// <summary>
        /// This IdentityResult carries no Errors list, unlike the real one, so a failure gives no
        /// reason.
        /// </summary>
        public bool Succeeded { get; private set; }
    }

    public class UserManager<TUser> : IDisposable where TUser : IdentityUser
    {
        /// <summary>
        /// The store argument is ignored, and every manager of one TUser type shares UserStore's
        /// static list. The real UserManager works through the store it is given.
        /// </summary>
        public UserManager(UserStore<TUser> store)
        {
        }

        private static List<TUser> Users
        {
            get { return UserStore<TUser>.Users; }
        }

        public TUser FindByName(string userName)
        {
            lock (Users)
                return Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }

        private TUser FindById(string userId)
        {
            lock (Users)
                return Users.First(u => u.Id == userId);
        }

        public IdentityResult Create(TUser user, string password)
        {
            lock (Users)
            {
                if (string.IsNullOrEmpty(user.UserName) || password == null || password.Length < 6 || FindByName(user.UserName) != null)
                    return new IdentityResult(false);
                user.Password = password;
                Users.Add(user);
                return new IdentityResult(true);
            }
        }

        public bool IsInRole(string userId, string role)
        {
            return FindById(userId).Roles.Contains(role);
        }

        public IdentityResult AddToRole(string userId, string role)
        {
            TUser user = FindById(userId);
            if (user.Roles.Contains(role))
                return new IdentityResult(false);
            user.Roles.Add(role);
            return new IdentityResult(true);
        }

        public IdentityResult SetEmail(string userId, string email)
        {
            FindById(userId).Email = email;
            return new IdentityResult(true);
        }

        public void Dispose()
        {
        }
    }
}
