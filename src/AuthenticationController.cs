/*
 * Wraps Firebase Authentication by holding the shared FirebaseAuth instance and a cached User, and
 * keeps that cache in step with auth state-change events. It also offers anonymous sign-in and a
 * forced ID-token refresh. Initialize must run first, since sign-in and state refresh dereference
 * Auth.
 */
using Firebase.Auth;
using System;
using UnityEngine;

public class AuthenticationController : PineGameObject
{
    public FirebaseAuth Auth { get; private set; }
    public FirebaseUser User { get; private set; }

    public void Initialize()
    {
        Auth = FirebaseAuth.DefaultInstance;
        Auth.StateChanged += AuthStateChanged;
        // Runs the handler once by hand so a user already signed in is picked up without waiting
        // for an event.
        AuthStateChanged(this, null);
    }

    public void RefreshStateAuthChange()
    {
        AuthStateChanged(this, null);
    }

    private void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        string messageLog = string.Empty;

        // The handler only acts when the cached user differs from Auth.CurrentUser; otherwise it
        // just logs an empty message.
        if (Auth.CurrentUser != User)
        {
            // Because the outer check already proves the two differ, signedIn reduces to
            // Auth.CurrentUser being non-null; a null current user with a cached one means a
            // sign-out.
            bool signedIn = User != Auth.CurrentUser && Auth.CurrentUser != null;

            if (!signedIn && User != null)
            {
                messageLog += "Signed out: " + User.UserId + "\n";
            }

            User = Auth.CurrentUser;

            if (signedIn)
            {
                messageLog += "Sign In " + User.UserId + "\n";
                messageLog += "Display Name: " + User.DisplayName + "\n";
                messageLog += "email: " + User.Email + "\n";
                messageLog += "photo url: " + User.PhotoUrl + "\n";
            }
        }

        Debug.Log("<>===### Auth state change: " + messageLog);
    }

    //============================
    // SIGN IN
    //============================
    public void AnonymousSignIn(Action<bool> callback)
    {
        // When a user is already cached, nothing is started and callback is never called.
        if (User == null)
        {
            // ContinueWith without a scheduler runs on the default task scheduler, so User may be
            // set and callback invoked off Unity's main thread.
            Auth.SignInAnonymouslyAsync().ContinueWith(task =>
            {
                bool isSuccess = true;

                if (task.IsCanceled)
                {
                    Debug.Log("<>===### Sign in Anonymous is canceled");
                    isSuccess = false;
                }

                if (task.IsFaulted)
                {
                    Debug.Log("<>===### Sign in Anonymouse error");
                    isSuccess = false;
                }

                if (isSuccess)
                {
                    // Result is read only when the task was neither canceled nor faulted, since
                    // reading it otherwise would rethrow the task's error.
                    User = task.Result;
                    Debug.Log("<>===### User signed in successfully: " + User.DisplayName + " " + User.UserId);

                }

                if (callback != null)
                {
                    callback(isSuccess);
                }
            });
        }
    }

    //============================
    // Token
    //============================

    //Using token.
    public void ReAuthentication()
    {
        if (Auth != null && User != null)
        {

            Debug.Log("<>==### Check TOken");
            // Passing true forces a fresh ID token from the server; the outcome is only written to
            // the log.
            User.TokenAsync(true).ContinueWith(authTask =>
            {
                bool isSuccess = false;

                if (authTask.IsCanceled)
                {
                    Debug.Log("<>==## FAILED 1 Token: " + authTask.Exception);
                }
                else if (authTask.IsFaulted)
                {
                    Debug.Log("<>==## FAILED 2 Token: " + authTask.Exception.ToString());
                }

                else if (authTask.IsCompleted)
                {
                    Debug.Log("<>==### Token SuccessFul");

                }
            });
        }
    }
}
