/*
 * A client-side agent that wraps a WCF channel to the sample service and exposes the same
 * contract. A constructor builds a channel factory from either a named endpoint configuration or
 * an endpoint object. CreateProxy then applies user name and certificate credentials before
 * opening the channel. Logon must succeed first, because it stores the session identifier that
 * every later call checks and sends in a message header. Failures from service calls go to the
 * "Client Service Agent Exception Policy"; when the policy does not ask for a rethrow, the method
 * returns its default result instead.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;

using System.ServiceModel;
using System.ServiceModel.Description;

//implementation of ISampleService service contract, it handles exceptions using the common exceptions handling policy 
using Microsoft.Sample.WCF.Contracts;
using Microsoft.Sample.WCF.Security;

namespace Microsoft.Sample.WCF.Client.Common
{
    //use the Service Interface Pattern to reduce the coupling between the business layer implementation and the business layer interface
    public class SampleServiceProxy : ISampleService
    {
        /// <summary>
        /// The channel is created once per instance and reused by every operation.
        /// </summary>
        ISampleService _proxy;
        /// <summary>
        /// Empty means there is no session. Logon sets it, and only a successful Logoff resets it.
        /// </summary>
        Guid _sessionId = Guid.Empty;

        public SampleServiceProxy(string endpointConfigurationName, string username, string password)
        {
            ChannelFactory<ISampleService> factory = new ChannelFactory<ISampleService>(endpointConfigurationName);
            CreateProxy(username,password,factory);
        }

        public SampleServiceProxy(ServiceEndpoint endpoint, string username, string password)
        {
            ChannelFactory<ISampleService> factory = new ChannelFactory<ISampleService>(endpoint);
            CreateProxy(username, password, factory);
        }

        private void CreateProxy(string username, string password, ChannelFactory<ISampleService> factory)
        {
            // The service certificate is checked for revocation online, so a revoked certificate
            // fails the handshake.
            factory.Credentials.ServiceCertificate.Authentication.RevocationMode = X509RevocationMode.Online;

            factory.Credentials.UserName.UserName = username;
            factory.Credentials.UserName.Password = password;
            //If this was a production app the hard coded values for the certs would be in a configuration file
            factory.Credentials.ServiceCertificate.SetDefaultCertificate(StoreLocation.LocalMachine, StoreName.My, X509FindType.FindBySubjectName, "localhost");
            // The client certificate is taken from the current user's personal store, while the
            // service certificate comes from the machine store.
            factory.Credentials.ClientCertificate.SetCertificate(StoreLocation.CurrentUser, StoreName.My, X509FindType.FindBySubjectName, "testuser");
            // Credentials are set before CreateChannel because creating the channel opens the
            // factory, after which its credentials can no longer be changed.
            _proxy = factory.CreateChannel();
        }

        public Guid Logon()
        {
            try
            {
                // If the call fails and the policy swallows the error, the previous identifier is
                // returned (Empty on a fresh proxy), so callers can test for Empty to detect a
                // failed logon.
                _sessionId = _proxy.Logon();
            }
            catch (Exception exception)
            {
                //HandleException returns true if the exception should be rethrown
                if (ExceptionPolicy.HandleException(exception, "Client Service Agent Exception Policy"))
                    throw;
            }
            return _sessionId;
        }


        public Request1ResponseMessage Request1(Request1RequestMessage request)
        {
            if (_sessionId == Guid.Empty)
                throw new ApplicationException("Logon must have been done first");
            // The scope makes OperationContext.Current belong to this channel, so the header added
            // inside it is attached to the next outgoing message. The cast works because channels
            // from a ChannelFactory implement IContextChannel.
            using (OperationContextScope scope = new OperationContextScope((IContextChannel)_proxy))
            {
                Request1ResponseMessage response = null;
                try
                {
                    SessionHeader.AddSessionHeader(OperationContext.Current, _sessionId);
                    response = _proxy.Request1(request);
                }
                catch (Exception exception)
                {
                    if (ExceptionPolicy.HandleException(exception, "Client Service Agent Exception Policy"))
                        throw;
                }
                // This stays null when the policy handles the exception without rethrowing.
                return response;
            }
        }
        public void PlaceOrder(Microsoft.Sample.WCF.Entities.ProductOrderEntity request)
        {
            if (_sessionId == Guid.Empty)
                throw new ApplicationException("Logon must have been done first");
            using (OperationContextScope scope = new OperationContextScope((IContextChannel)_proxy))
            {
                // Unlike in Request1, the header is added outside the try block, so a failure here
                // bypasses the exception policy.
                SessionHeader.AddSessionHeader(OperationContext.Current, _sessionId);
                try
                {
                    _proxy.PlaceOrder(request);
                }
                catch (Exception exception)
                {
                    if (ExceptionPolicy.HandleException(exception, "Client Service Agent Exception Policy"))
                        throw;
                }
            }
        }

        public void Logoff()
        {
            if (_sessionId == Guid.Empty)
                throw new ApplicationException("Logon must have been done first");
            using (OperationContextScope scope = new OperationContextScope((IContextChannel)_proxy))
            {
                SessionHeader.AddSessionHeader(OperationContext.Current, _sessionId);
                try
                {
                    _proxy.Logoff();
                    // The session is cleared only after the service accepts the logoff; if the
                    // call fails and the error is swallowed, the session stays usable.
                    _sessionId = Guid.Empty;
                }
                catch (Exception exception)
                {
                    if (ExceptionPolicy.HandleException(exception, "Client Service Agent Exception Policy"))
                        throw;
                }
            }
        }

        public void LogException(string exceptionDetails)
        {
            if (_sessionId == Guid.Empty)
                throw new ApplicationException("Logon must have been done first");
            using (OperationContextScope scope = new OperationContextScope((IContextChannel)_proxy))
            {
                SessionHeader.AddSessionHeader(OperationContext.Current, _sessionId);
                // This call is not routed through the exception policy, so any exception reaches
                // the caller directly.
                _proxy.LogException(exceptionDetails);
            }
        }

        public string Performance(int length)
        {
            if (_sessionId == Guid.Empty)
                throw new ApplicationException("Logon must have been done first");
            using (OperationContextScope scope = new OperationContextScope((IContextChannel)_proxy))
            {
                string response = null;
                try
                {
                    SessionHeader.AddSessionHeader(OperationContext.Current, _sessionId);
                    // The length argument is passed through unchanged, and a handled failure
                    // returns null.
                    response = _proxy.Performance(length);
                }
                catch (Exception exception)
                {
                    if (ExceptionPolicy.HandleException(exception, "Client Service Agent Exception Policy"))
                        throw;
                }
                return response;
            }
        }
    }
}
