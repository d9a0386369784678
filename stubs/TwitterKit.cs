// Stand-in for the TwitterKit SDK (sign-in and tweet composer): no service is reached. Log-in
// always succeeds; Compose prints the text and reports it sent.
using System;
using UnityEngine;

namespace TwitterKit.Unity
{
    public class TwitterSession { }

    public class ApiError { public string message; }

    public static class Twitter
    {
        private static int _LastTweetId;

        public static TwitterSession Session { get; private set; }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            Session = new TwitterSession();
            Debug.Log("Twitter logged in");
            successCallback(Session);
        }

        public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags,
            Action<string> successCallback, Action<ApiError> failureCallback, Action cancelCallback)
        {
            Debug.Log("Tweet: " + text);
            successCallback((++_LastTweetId).ToString());
        }
    }
}
