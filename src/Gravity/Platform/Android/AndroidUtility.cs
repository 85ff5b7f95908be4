/*
 * System utilities on Android: clipboard and channel ID through the Java SDK object that
 * WBServiceProvider also talks to.
 */
using System;
using UnityEngine;

namespace Gravity.Platform.Android
{
    public class AndroidUtility : ISystemUtility
    {
        private AndroidJavaObject javaObject;

        public static AndroidUtility Instance
        {
            get { return Nested.instance; }
        }

        /// <summary>
        /// Runs once, from the static field initializer of Nested: it asks the Java class named by
        /// WBServiceProvider.JavaClassName for its GetInstance object and keeps that object, while
        /// the AndroidJavaClass handle itself is disposed at once.
        /// </summary>
        private AndroidUtility()
        {
            using (var javaClass = new AndroidJavaClass(WBServiceProvider.JavaClassName))
            {
                javaObject = javaClass.CallStatic<AndroidJavaObject>("GetInstance");
            }
        }

        public void SetClipboard(string text)
        {
            javaObject.Call("SetClipboard", text);
        }

        /// <summary>
        /// The callback runs synchronously with the Java call's return value, before GetClipboard
        /// returns.
        /// </summary>
        public void GetClipboard(Action<string> callback)
        {
            callback(javaObject.Call<string>("GetClipboard"));
        }

        public string GetChannelID()
        {
            return javaObject.Call<string>("GetChannelID");
        }

        private class Nested
        {
            internal static readonly AndroidUtility instance = new AndroidUtility();
        }
    }
}
