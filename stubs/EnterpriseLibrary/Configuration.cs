// Stand-in for the configuration attributes of Enterprise Library that this project's handlers
// and trace listener carry. They only mark the classes; the stand-in builds them from the type
// named in the .config.
using System;
using System.Configuration;
using System.Xml;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigurationElementTypeAttribute : Attribute
    {
        public ConfigurationElementTypeAttribute(Type configurationType) { }
    }

    /// <summary>
    /// Hands a .config section over as its XML, for the settings read with XPath.
    /// </summary>
    public class XmlSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            return section;
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.Configuration
{
    public class CustomHandlerData { }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    public class CustomTraceListenerData { }
}
