/*
 * An Enterprise Library trace listener that forwards each written log line to the sample service's
 * LogException operation. TraceData formats LogEntry objects with the configured formatter when
 * one exists and otherwise falls back to ToString. The result is sent through WriteLine, which
 * calls Write.
 */
using System.ServiceModel;
using System.Diagnostics;
using Microsoft.Sample.WCF.Contracts;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;

namespace Microsoft.Sample.WCF.Client.Common
{
    [ConfigurationElementType(typeof(CustomTraceListenerData))]
    public class WCFTraceListener : CustomTraceListener
    {
        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            if ((data is LogEntry) && (this.Formatter != null))
            {
                this.WriteLine(this.Formatter.Format(data as LogEntry));
            }
            else
            {
                this.WriteLine(data.ToString());
            }
        }

        public override void Write(string message)
        {
            // A new factory and channel are built for every message, authenticated with the name
            // and password stored in Globals, and the factory is closed once the call returns.
            ChannelFactory<ISampleService> factory = new ChannelFactory<ISampleService>("BasicConsoleSSL");
            factory.Credentials.UserName.UserName = Globals.Username;
            factory.Credentials.UserName.Password = Globals.Password;
            ISampleService proxy = factory.CreateChannel();
            proxy.LogException(message);
            factory.Close();
        }

        public override void WriteLine(string message)
        {
            this.Write(message);
        }
    }
}
