// Stand-in for the user-name message security that Mono's WCF does not run (it never calls a
// UserNamePasswordValidator or a ServiceAuthorizationManager, and leaves PrimaryIdentity empty).
// Named in an endpoint's behaviorConfiguration on each side, it does that part and no more:
// the client sends its ClientCredentials user name and password with each message and raises an
// access-denied reply as SecurityAccessDeniedException; the service checks them with the host's
// configured validator, gives the request a security context for that user and asks the host's
// configured ServiceAuthorizationManager. Mono's client turns every fault into a FaultException
// before an inspector sees it, so a refusal travels as a plain reply with the AccessDenied action.
using System;
using System.Collections.ObjectModel;
using System.IdentityModel.Policy;
using System.Reflection;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;

namespace Microsoft.Sample.WCF.Stubs.Security
{
    public class UserNameSecurityElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(UserNameSecurityBehavior); }
        }
        protected override object CreateBehavior()
        {
            return new UserNameSecurityBehavior();
        }
    }

    public class UserNameSecurityBehavior : IEndpointBehavior, IClientMessageInspector, IDispatchMessageInspector, IErrorHandler
    {
        private const string Namespace = "http://microsoft.com/sample/wcf/stubs/security";
        private const string AccessDeniedAction = Namespace + "/AccessDenied";
        private ClientCredentials _credentials;

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void Validate(ServiceEndpoint endpoint) { }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            _credentials = endpoint.Behaviors.Find<ClientCredentials>();
            clientRuntime.MessageInspectors.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(this);
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            string[] token = { _credentials.UserName.UserName, _credentials.UserName.Password };
            request.Headers.Add(MessageHeader.CreateHeader("UserName", Namespace, token));
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            if (reply.Headers.Action == AccessDeniedAction)
                throw new SecurityAccessDeniedException(reply.GetBody<string>());
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            OperationContext context = OperationContext.Current;
            int index = request.Headers.FindHeader("UserName", Namespace);
            string[] token = index < 0 ? new string[2] : request.Headers.GetHeader<string[]>(index);
            context.Host.Description.Behaviors.Find<ServiceCredentials>().UserNameAuthentication.CustomUserNamePasswordValidator.Validate(token[0], token[1]);
            ServiceSecurityContext securityContext = new ServiceSecurityContext(new ReadOnlyCollection<IAuthorizationPolicy>(new IAuthorizationPolicy[0]));
            typeof(ServiceSecurityContext).GetField("primary_identity", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(securityContext, new GenericIdentity(token[0]));
            SecurityMessageProperty security = new SecurityMessageProperty();
            security.ServiceSecurityContext = securityContext;
            context.IncomingMessageProperties.Security = security;
            ServiceAuthorizationManager manager = context.Host.Authorization.ServiceAuthorizationManager;
            if (manager != null && !manager.CheckAccess(context))
                throw new SecurityAccessDeniedException("Access is denied.");
            return null;
        }

        public bool HandleError(Exception error)
        {
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            if (error is SecurityAccessDeniedException)
                fault = Message.CreateMessage(version, AccessDeniedAction, error.Message);
        }

        public void BeforeSendReply(ref Message reply, object correlationState) { }
    }
}
