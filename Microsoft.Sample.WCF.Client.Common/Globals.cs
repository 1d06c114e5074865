/*
 * Holds the current user's name and password in static fields shared across the process; the trace
 * listener reads them to authenticate its logging calls.
 */
namespace Microsoft.Sample.WCF.Client.Common
{
    public static class Globals
    {
        private static string _username;
        private static string _password;

        public static string Username
        {
            get { return _username; }
            set { _username = value; }
        }
        public static string Password
        {
            get { return _password; }
            set { _password = value; }
        }
    }
}
