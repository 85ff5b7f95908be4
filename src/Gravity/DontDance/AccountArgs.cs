/*
 * Credentials that CreateAccount and Login serialize through WriteObject.
 */
namespace Gravity.DontDance
{
    public class AccountArgs
    {
        public LoginType loginType;
        public string deviceID;
        public string accountID;
        public string accountPassword;
    }
}
