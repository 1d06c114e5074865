// Stand-in for the parts of Enterprise Library's Logging block that WCFTraceListener builds on.
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogEntry
    {
        private string _message;
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
        public override string ToString()
        {
            return _message;
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Formatters
{
    public interface ILogFormatter
    {
        string Format(LogEntry log);
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners
{
    /// <summary>
    /// Base of a listener written by the application; Formatter is set by whoever configures it.
    /// </summary>
    public abstract class CustomTraceListener : TraceListener
    {
        private Formatters.ILogFormatter _formatter;
        public Formatters.ILogFormatter Formatter
        {
            get { return _formatter; }
            set { _formatter = value; }
        }
    }
}
