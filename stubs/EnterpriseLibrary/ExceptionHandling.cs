// Stand-in for Enterprise Library's Exception Handling block: only the members this project
// calls. Policies are read from the <exceptionHandling> section in Enterprise Library's layout:
// exceptionPolicies/add[@name] > exceptionTypes/add[@type, @postHandlingAction] >
// exceptionHandlers/add[@type, other attributes handed to the handler's constructor].
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Xml;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public interface IExceptionHandler
    {
        Exception HandleException(Exception exception, Guid handlingInstanceId);
    }

    public static class ExceptionPolicy
    {
        /// <summary>
        /// Runs the handlers configured for the most specific type that the exception is, and
        /// returns true when the caller should rethrow: postHandlingAction NotifyRethrow (the
        /// default) or a type the policy does not name. None returns false; ThrowNewException
        /// throws what the last handler returned.
        /// </summary>
        public static bool HandleException(Exception exceptionToHandle, string policyName)
        {
            XmlNode section = (XmlNode)ConfigurationManager.GetSection("exceptionHandling");
            XmlNode policy = null;
            foreach (XmlElement element in section.SelectNodes("exceptionPolicies/add"))
            {
                if (element.GetAttribute("name") == policyName) policy = element;
            }
            if (policy == null)
                throw new ConfigurationErrorsException("No exception policy named " + policyName);
            for (Type type = exceptionToHandle.GetType(); type != null; type = type.BaseType)
            {
                foreach (XmlElement entry in policy.SelectNodes("exceptionTypes/add"))
                {
                    if (Type.GetType(entry.GetAttribute("type"), true) != type) continue;
                    Exception exception = exceptionToHandle;
                    Guid handlingInstanceId = Guid.NewGuid();
                    foreach (XmlElement handler in entry.SelectNodes("exceptionHandlers/add"))
                    {
                        exception = CreateHandler(handler).HandleException(exception, handlingInstanceId);
                    }
                    switch (entry.GetAttribute("postHandlingAction"))
                    {
                        case "None": return false;
                        case "ThrowNewException": throw exception;
                        default: return true;
                    }
                }
            }
            return true;
        }

        private static IExceptionHandler CreateHandler(XmlElement handler)
        {
            NameValueCollection attributes = new NameValueCollection();
            foreach (XmlAttribute attribute in handler.Attributes)
            {
                attributes.Add(attribute.Name, attribute.Value);
            }
            return (IExceptionHandler)Activator.CreateInstance(Type.GetType(handler.GetAttribute("type"), true), attributes);
        }
    }
}
