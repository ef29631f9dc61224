// Stand-in for Firebase Auth: anonymous sign-in makes a local user whose id is kept in a file under persistentDataPath.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public sealed class FirebaseUser
    {
        public string UserId { get; }
        public string DisplayName => "";
        public string Email => "";
        public Uri PhotoUrl => null;

        internal FirebaseUser(string userId) { UserId = userId; }

        /// <summary>A local id token: the user id and the time it was issued.</summary>
        public Task<string> TokenAsync(bool forceRefresh)
        {
            string claims = UserId + ":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return Task.FromResult(Convert.ToBase64String(Encoding.UTF8.GetBytes(claims)));
        }
    }

    /// <summary>
    /// As with the real SDK the signed-in user survives restarts: it is restored from the file when
    /// the instance is made (one instance per persistentDataPath).
    /// </summary>
    public sealed class FirebaseAuth
    {
        const string USER_FILE = "firebase_auth_user.txt";
        static FirebaseAuth _Default;
        readonly string _Folder;

        public static FirebaseAuth DefaultInstance
        {
            get
            {
                if (_Default == null || _Default._Folder != Application.persistentDataPath) _Default = new FirebaseAuth(Application.persistentDataPath);
                return _Default;
            }
        }

        public FirebaseUser CurrentUser { get; private set; }
        public event EventHandler StateChanged;

        FirebaseAuth(string folder)
        {
            _Folder = folder;
            string file = Path.Combine(folder, USER_FILE);
            if (File.Exists(file))
            {
                string id = File.ReadAllText(file).Trim();
                if (id.Length > 0) CurrentUser = new FirebaseUser(id);
            }
        }

        /// <summary>Completes with the current user, or a new anonymous one saved for the next runs.</summary>
        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            if (CurrentUser == null)
            {
                CurrentUser = new FirebaseUser(NewUserId());
                Directory.CreateDirectory(_Folder);
                File.WriteAllText(Path.Combine(_Folder, USER_FILE), CurrentUser.UserId);
                Debug.Log("[FirebaseAuth] new anonymous user " + CurrentUser.UserId);
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
            return Task.FromResult(CurrentUser);
        }

        static string NewUserId()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var id = new StringBuilder();
            for (int i = 0; i < 28; i++) id.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
            return id.ToString();
        }
    }
}
