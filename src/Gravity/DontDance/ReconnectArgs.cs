/*
 * Reconnect payload: the same fields as AccountArgs, plus a loginToken.
 */
namespace Gravity.DontDance
{
    public class ReconnectArgs
    {
        public LoginType loginType;
        public string loginToken;
        public string deviceID;
        public string accountID;
        public string accountPassword;
    }
}
