/*
 * Clipboard set, callback-based clipboard get, and a channel ID lookup.
 */
using System;

namespace Gravity.Platform
{
    public interface ISystemUtility
    {
        void SetClipboard(string text);

        void GetClipboard(Action<string> callback);

        string GetChannelID();
    }
}
