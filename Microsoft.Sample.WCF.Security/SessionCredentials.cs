/*
 * Client credentials that also carry a session Guid, supplied to WCF together with the custom
 * token manager.
 */
using System;
using System.ServiceModel.Description;
using System.IdentityModel.Selectors;

namespace Microsoft.Sample.WCF.Security
{
    public class SessionCredentials:ClientCredentials
    {
        private Guid _sessionId;
        public SessionCredentials()
        {
            
        }
        protected SessionCredentials(SessionCredentials other)
            : base(other)
        {
            // Copying the id here lets CloneCore return a clone that keeps the same session.
            _sessionId = other._sessionId;
        }
        public Guid SessionId
        {
            get{return _sessionId;}
            set{_sessionId = value;}
        }
        public override SecurityTokenManager CreateSecurityTokenManager()
        {
            // Hands this instance to the manager, which keeps a reference to it.
            return new SessionCredentialsSecurityTokenManager(this);
        }
        protected override ClientCredentials CloneCore()
        {
            return new SessionCredentials(this);
        }
    }
}
