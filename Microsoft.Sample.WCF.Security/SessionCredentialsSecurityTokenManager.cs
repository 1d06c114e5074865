/*
 * Token manager for SessionCredentials that keeps a reference to those credentials but adds no
 * behaviour beyond the base manager.
 */
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Microsoft.Sample.WCF.Security
{
    class SessionCredentialsSecurityTokenManager:ClientCredentialsSecurityTokenManager
    {
        private SessionCredentials _credentials;
        public SessionCredentialsSecurityTokenManager(SessionCredentials credentials)
            : base(credentials)
        {
            _credentials = credentials;
        }
    }
}
