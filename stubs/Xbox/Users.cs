// Stand-in for the Xbox One Users plugin: the console's accounts and sign-in; the account picker is a device that
// can't be had here, so the host adds the accounts and chooses the one the picker returns.
using System;
using System.Collections.Generic;
using UnityPluginLog;

namespace Users
{
    public enum AccountPickerOptions
    {
        None
    }

    public class Picture
    {
        public enum Size
        {
            Small,
            Medium,
            Large
        }
    }

    public delegate void OnUserRemovedHandler();
    public delegate void SignInCompleteHandler(int result, int id);
    public delegate void GamerPictureCallback(uint hresult, IntPtr texture, int userId);

    public class User
    {
        internal User(int id, int index, string gamertag)
        {
            Id = id;
            Index = index;
            GameDisplayName = gamertag;
            UID = "xuid-" + id;
        }

        public string GameDisplayName { get; private set; }
        public int Id { get; private set; }
        public int Index { get; private set; }
        public string UID { get; private set; }

        public event OnUserRemovedHandler OnUserRemoved;

        internal void RaiseRemoved()
        {
            OnUserRemovedHandler handler = OnUserRemoved;
            if (handler != null) PluginLogManager.RunCallback("User.OnUserRemoved", () => handler());
        }
    }

    public static class UsersManager
    {
        // Accounts on the console (the host adds them) and the users signed in among them.
        static readonly List<User> accounts = new List<User>();
        static readonly List<User> signedIn = new List<User>();
        static int chosenAccount = -1;

        public static event SignInCompleteHandler OnSignInComplete;

        public static List<User> Users
        {
            get { return signedIn; }
        }

        public static bool IsSomeoneSignedIn
        {
            get { return signedIn.Count > 0; }
        }

        // Nothing to start here: the accounts live in this class from the beginning.
        public static void Create(int flags)
        {
        }

        // The signed-in user with that id, or null.
        public static User FindUserById(int id)
        {
            foreach (User user in signedIn)
                if (user.Id == id) return user;
            return null;
        }

        // There are no pictures to fetch: a signed-in user's picture "loads" at once, leaving the texture as it was.
        public static void GetGamerPictureAsync(int userIndex, Picture.Size size, IntPtr texture, GamerPictureCallback callback)
        {
            User user = null;
            foreach (User u in signedIn)
                if (u.Index == userIndex) user = u;
            if (user == null)
            {
                PluginLogManager.Write(LogChannels.ERROR, "Users: no signed-in user has index " + userIndex);
                return;
            }
            if (callback != null) PluginLogManager.RunCallback("GetGamerPictureAsync", () => callback(0u, texture, user.Id));
        }

        // Shows the account picker: signs in the account the host chose and raises OnSignInComplete(1, id), or
        // OnSignInComplete(0, -1) when none was chosen. Each choice answers one picker.
        public static void RequestSignIn(AccountPickerOptions options, ulong controllerId)
        {
            User user = null;
            foreach (User account in accounts)
                if (account.Id == chosenAccount) user = account;
            chosenAccount = -1;
            if (user != null && !signedIn.Contains(user)) signedIn.Add(user);
            int result = user != null ? 1 : 0;
            int id = user != null ? user.Id : -1;
            SignInCompleteHandler handler = OnSignInComplete;
            if (handler != null) PluginLogManager.RunCallback("OnSignInComplete", () => handler(result, id));
        }

        // ---- the host's part: the console's accounts and the person at the account picker ----

        // Adds an account to the console (not signed in) and returns its id.
        public static int HostAddAccount(string gamertag)
        {
            User user = new User(accounts.Count + 1, accounts.Count, gamertag);
            accounts.Add(user);
            return user.Id;
        }

        // The account the next RequestSignIn signs in; -1 cancels the picker.
        public static void HostChooseAccount(int id)
        {
            chosenAccount = id;
        }

        // Signs a user out, as when the player signs out from the guide, and raises its OnUserRemoved.
        public static void HostRemoveUser(int id)
        {
            User user = FindUserById(id);
            if (user == null) return;
            signedIn.Remove(user);
            user.RaiseRemoved();
        }
    }
}
