/*
 * Signs users in to Firebase Auth, either by creating an e-mail account or by exchanging a
 * Facebook login token for a Firebase credential. Every outcome reaches the caller through one
 * callback that carries an AuthCreateUserStatus and a UserProfile. Init must run before
 * CreateUserWithFacebook, because the Facebook login manager is registered with CallbackHandler,
 * which stays null until then. The Facebook path runs from LoginManager to FacebookCallback to
 * SignInWithFacebook, which reads the stored profile or writes a new one. Both paths use SignedIn
 * to turn a failed sign-in into a status, and save profiles through DatabaseService, which fills
 * $uid with the user now signed in.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Runtime;
using Firebase.Auth;
using TalraVio.core.models;
using TalraVio.core.services;
using TalraVio.Droid;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;

[assembly: Xamarin.Forms.Dependency(typeof(TalraVio.service.AuthService))]

namespace TalraVio.service
{
    /// <summary>
    /// Sign-in through Firebase Auth, by e-mail or with a Facebook account; the profile is kept
    /// under users/$uid/profile.
    /// </summary>
    public class AuthService : IAuthenticationService
    {
        /// <summary>
        /// Facebook's callback manager, which MainActivity hands the sign-in results to.
        /// </summary>
        public static ICallbackManager CallbackHandler { get; private set; }

        public static void Init()
        {
            CallbackHandler = CallbackManagerFactory.Create();
        }

        public bool IsUserAuthenticated
        {
            // Reads Firebase's current user on each call, so it turns false as soon as Logout has
            // run.
            get { return FirebaseAuth.Instance.CurrentUser != null; }
        }

        /// <summary>
        /// Async void: control returns to the caller at the first await, and the result is known
        /// only when callback runs.
        /// </summary>
        public async void CreateUserWithEmail(string name, string email, string cityId, string gender, Action<AuthCreateUserStatus, UserProfile> callback)
        {
            // The form asks no password, so the account gets a random one.
            if (!await SignedIn(FirebaseAuth.Instance.CreateUserWithEmailAndPasswordAsync(email, Guid.NewGuid().ToString("N")), callback))
            {
                // SignedIn has already sent UserAlreadyExists or Error, so nothing more is sent
                // here.
                return;
            }

            // The current city starts out equal to the chosen home city, and gender is kept as the
            // caller's string.
            var profile = new UserProfile { Name = name, Email = email, Gender = gender, CityId = cityId, CurrentCityId = cityId };
            // This write comes after sign-in so that $uid resolves to the new account's id; with
            // no current user, DatabaseService would skip the write.
            DatabaseService.Instance.Update("users/$uid/profile", profile);
            // The callback gets the profile built here and does not wait for the database write to
            // finish.
            callback(AuthCreateUserStatus.OK, profile);
        }

        public void CreateUserWithFacebook(Action<AuthCreateUserStatus, UserProfile> callback)
        {
            // A new FacebookCallback is registered on each call, so this call's callback receives
            // the login outcome.
            LoginManager.Instance.RegisterCallback(CallbackHandler, new FacebookCallback(callback));
            // Asks for the public profile and e-mail; SignInWithFacebook later reads these from
            // the Firebase user as DisplayName and Email.
            LoginManager.Instance.LogInWithReadPermissions(MainActivity.Instance, new List<string> { "public_profile", "email" });
        }

        public void Logout()
        {
            // Firebase is signed out first and then Facebook's own session; signing out of only
            // one would leave the other sign-in in place.
            FirebaseAuth.Instance.SignOut();
            LoginManager.Instance.LogOut();
        }

        /// <summary>
        /// Signs in to Firebase with the Facebook token, then answers the stored profile, or a new
        /// one with the default city.
        /// </summary>
        static async void SignInWithFacebook(LoginResult login, Action<AuthCreateUserStatus, UserProfile> callback)
        {
            // The Facebook access token is turned into a Firebase credential, and SignedIn reports
            // a collision or any other failure.
            if (!await SignedIn(FirebaseAuth.Instance.SignInWithCredentialAsync(FacebookAuthProvider.GetCredential(login.AccessToken.Token)), callback))
            {
                return;
            }

            // The profile is null both when none is stored and when the read fails, and either
            // case goes on to build a new profile.
            DatabaseService.Instance.Query<UserProfile>("users/$uid/profile", (profile, hasErrors) =>
            {
                if (profile != null)
                {
                    callback(AuthCreateUserStatus.OK, profile);
                    return;
                }

                // A new user's home city and current city come from cities/default_city; if that
                // read fails, cityId is null and the profile is saved without a city.
                DatabaseService.Instance.Query<string>("cities/default_city", (cityId, cityErrors) =>
                {
                    var user = FirebaseAuth.Instance.CurrentUser;
                    // Gender stays unset, because the Facebook path never asks for it.
                    var created = new UserProfile { Name = user.DisplayName, Email = user.Email, CityId = cityId, CurrentCityId = cityId };
                    DatabaseService.Instance.Update("users/$uid/profile", created);
                    callback(AuthCreateUserStatus.OK, created);
                });
            });
        }

        /// <summary>
        /// Waits for the Firebase sign-in; when it fails, answers UserAlreadyExists for an account
        /// that is already there, else Error.
        /// </summary>
        static async Task<bool> SignedIn(Task signIn, Action<AuthCreateUserStatus, UserProfile> callback)
        {
            // Returns true only when the sign-in task completes; on failure it sends the status
            // itself and returns false, so callers just return.
            try
            {
                await signIn;
                return true;
            }
            catch (FirebaseAuthUserCollisionException)
            {
                callback(AuthCreateUserStatus.UserAlreadyExists, null);
            }
            catch (Exception)
            {
                callback(AuthCreateUserStatus.Error, null);
            }
            return false;
        }

        /// <summary>
        /// Adapts Facebook's Java callback interface, which is why it derives from
        /// Java.Lang.Object. Cancel and error go straight to the captured callback, and success
        /// goes through the Firebase sign-in.
        /// </summary>
        class FacebookCallback : Java.Lang.Object, IFacebookCallback
        {
            readonly Action<AuthCreateUserStatus, UserProfile> callback;

            public FacebookCallback(Action<AuthCreateUserStatus, UserProfile> callback)
            {
                this.callback = callback;
            }

            public void OnCancel()
            {
                callback(AuthCreateUserStatus.UserCancelled, null);
            }

            public void OnError(FacebookException error)
            {
                callback(AuthCreateUserStatus.Error, null);
            }

            public void OnSuccess(Java.Lang.Object result)
            {
                // The result arrives as a plain Java object, and JavaCast is needed to reach the
                // LoginResult and its access token.
                SignInWithFacebook(result.JavaCast<LoginResult>(), callback);
            }
        }
    }
}
