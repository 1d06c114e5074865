/*
 * Two Enterprise Library exception handlers that show a caught exception to the user in a message
 * box. Each then returns the same exception unchanged, so the policy that invoked it decides
 * whether to rethrow. ServiceAgentExceptionHandler sorts exceptions from service calls by their
 * WCF fault detail type. ClientExceptionHandler separates validation failures from other input
 * problems. Both can be named in configuration as custom handlers.
 */
using System;
using System.Text;
using System.ServiceModel;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.ServiceModel.Security;
using Microsoft.Sample.WCF.Common;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.Configuration;

namespace Microsoft.Sample.WCF.Client.Common
{
    [ConfigurationElementType(typeof(CustomHandlerData))]
    public class ServiceAgentExceptionHandler : IExceptionHandler
    {
        /// <summary>
        /// The settings collection is accepted so the configuration system can build this as a
        /// custom handler, but no setting is read.
        /// </summary>
        public ServiceAgentExceptionHandler(NameValueCollection ignore) { }
        /// <summary>
        /// in this sample, messages are shown to the user in a message box, in production, the details would not be shown and their would be different behaviors for different types of exceptions
        /// </summary>
        public Exception HandleException(Exception exception, Guid handlingInstanceId)
        {
            // Every cast is tried up front. The generic fault types must be tested before the
            // plain FaultException because they derive from it; otherwise business and technical
            // faults would only show their Reason text.
            FaultException<BusinessError[]> businessErrors = exception as FaultException<BusinessError[]>;
            FaultException<TechnicalError> technicalErrors = exception as FaultException<TechnicalError>;
            SecurityAccessDeniedException accessDenied = exception as SecurityAccessDeniedException;
            FaultException faultException = exception as FaultException;
            if (businessErrors != null)
            {
                StringBuilder msg = new StringBuilder();
                foreach (BusinessError error in businessErrors.Detail)
                {
                    // Each business error becomes one line, so errors with codes E1 and E2 produce
                    // two lines such as "E1: Missing name".
                    msg.AppendFormat("{0}: {1}", error.Code, error.Description);
                    msg.AppendLine();
                }
                MessageBox.Show(msg.ToString(), "Business Error");
            }
            else if (technicalErrors != null)
            {
                // Only the ErrorId from the fault detail is shown to the user.
                MessageBox.Show("A technical error has occurred and been logged, the identifier is " + technicalErrors.Detail.ErrorId.ToString(), "Technical Error");
            }
            else if (accessDenied != null)
            {
                MessageBox.Show(accessDenied.Message, "Security Error");
            }
            else if (faultException != null)
            {
                MessageBox.Show(faultException.Reason.ToString(), "Unexpected Service Error");
            }
            else
            {
                MessageBox.Show(exception.Message, "Unexpected Error");
            }
            // Returning the original exception lets the policy rethrow or wrap it, as its
            // post-handling action decides.
            return exception;
        }
    }

    [ConfigurationElementType(typeof(CustomHandlerData))]
    public class ClientExceptionHandler : IExceptionHandler
    {
        public ClientExceptionHandler(NameValueCollection ignore) { }
        /// <summary>
        /// in this sample, messages are shown to the user in a message box, in production, they would be shown at different places on the UI
        /// </summary>
        public Exception HandleException(Exception exception, Guid handlingInstanceId)
        {

            ValidationException validationException = exception as ValidationException;

            if (validationException != null)
            {
                StringBuilder msg = new StringBuilder();
                // Validation errors are formatted one per line in the same code-and-description
                // form as business faults.
                foreach (BusinessError error in validationException.ValidationErrors)
                {
                    msg.AppendFormat("{0}: {1}", error.Code, error.Description);
                    msg.AppendLine();
                }
                MessageBox.Show(msg.ToString(), "Validation error");
            }
            else
            {
                MessageBox.Show(exception.Message, "Input error");
            }
            return exception;
        }
    }
}
