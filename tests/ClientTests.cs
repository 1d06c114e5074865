/*
 * Checks two client-side pieces without a service. The client exception policy turns a refused
 * entity value into a "Validation error" box and other input faults into an "Input error" box.
 * SessionCredentials keeps its session id through Clone.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Microsoft.Sample.WCF.Entities;
using Microsoft.Sample.WCF.Security;
using Xunit;

namespace Microsoft.Sample.WCF.Tests
{
    public class ClientTests
    {
        [Fact]
        public void ClientPolicyShowsEachValidationErrorElseAnInputError()
        {
            string[] box = MessageBoxes.Read(delegate
            {
                try
                {
                    // The setter refuses the empty code by throwing a ValidationException, which
                    // the policy receives.
                    new ProductEntity().Code = "";
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.HandleException(exception, "Client Exception Policy");
                }
            });
            // Each validation error is shown as "Code: Description" followed by a line break, so
            // one error ends in Environment.NewLine.
            Assert.Equal(new[] { "Validation error", "InvProdCode: Invalid product code, cannot be null or empty" + Environment.NewLine }, box);

            box = MessageBoxes.Read(() => ExceptionPolicy.HandleException(new FormatException("Not a number"), "Client Exception Policy"));
            Assert.Equal(new[] { "Input error", "Not a number" }, box);
        }

        [Fact]
        public void SessionCredentialsKeepTheSessionIdThroughClone()
        {
            SessionCredentials credentials = new SessionCredentials();
            credentials.SessionId = Guid.NewGuid();
            SessionCredentials clone = (SessionCredentials)credentials.Clone();
            Assert.Equal(credentials.SessionId, clone.SessionId);
            // The clone must still build the session-aware token manager, not the base
            // credentials' one.
            Assert.Equal("SessionCredentialsSecurityTokenManager", clone.CreateSecurityTokenManager().GetType().Name);
        }
    }
}
