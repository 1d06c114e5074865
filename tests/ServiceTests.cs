using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Security;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Sample.WCF.Client.Common;
using Microsoft.Sample.WCF.Contracts;
using Microsoft.Sample.WCF.Entities;
using Microsoft.Sample.WCF.Security;
using Xunit;

namespace Microsoft.Sample.WCF.Tests
{
    /// <summary>
    /// Hosts the service stand-in in an application domain of its own, with its own
    /// configuration, and keeps what it writes to its console.
    /// </summary>
    public class ServiceFixture
    {
        public readonly StringWriter Log = new StringWriter();

        public ServiceFixture()
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = Path.Combine(setup.ApplicationBase, "Microsoft.Sample.WCF.Stubs.Service.exe.config");
            AppDomain service = AppDomain.CreateDomain("Service", null, setup);
            // TextWriter derives from MarshalByRefObject, so the service domain receives a proxy
            // and writes into this domain's StringWriter.
            service.SetData("Log", Log);
            // Start is static and runs inside the service domain, so Console.SetOut there
            // redirects only that domain's console.
            service.DoCallBack(Start);
        }

        private static void Start()
        {
            Console.SetOut((TextWriter)AppDomain.CurrentDomain.GetData("Log"));
            Microsoft.Sample.WCF.Stubs.Service.Program.Start();
        }
    }

    public class ServiceTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture _service;

        public ServiceTests(ServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public void LogonGivesASessionAndRefusesAWrongOrUnknownUser()
        {
            // AssertNone fails the test if Logon shows a box instead of returning.
            Assert.NotEqual(Guid.Empty, MessageBoxes.AssertNone(new SampleServiceProxy("SampleService", "testuser", "testpassword").Logon));
            foreach (string user in new[] { "testuser", "nobody" })
            {
                Guid session = Guid.NewGuid();
                // Session starts as a new Guid, so the Empty check below proves Logon returned
                // Guid.Empty after showing the box. A wrong password for a known user and an
                // unknown user give the same box.
                string[] box = MessageBoxes.Read(() => session = new SampleServiceProxy("SampleService", user, "wrong").Logon());
                Assert.Equal(Guid.Empty, session);
                Assert.Equal(new[] { "Unexpected Service Error", "Unknown Username or Password" }, box);
            }
        }

        [Fact]
        public void Request1AnswersFromTheRequest()
        {
            Request1RequestMessage request = new Request1RequestMessage();
            request.Language = "en";
            request.Request1Data = "hello";
            SampleServiceProxy proxy = LoggedOn("testuser", "testpassword");
            // The service formats "{0} ({1})" from Request1Data and Language, giving "hello (en)".
            Assert.Equal("hello (en)", MessageBoxes.AssertNone(() => proxy.Request1(request)).Request1Data);
        }

        [Fact]
        public void PlaceOrderAcceptsAValidOrderAndFaultsWithTheBreaksOfAnInvalidOne()
        {
            SampleServiceProxy proxy = LoggedOn("testuser", "testpassword");
            Assert.Null(MessageBoxes.Read(() => proxy.PlaceOrder(Order("book", 1.5f))));
            // With Quantity 1 and code "book", the service writes "Order placed: 1 x book".
            Assert.Contains("Order placed: 1 x book", _service.Log.ToString());

            string[] box = MessageBoxes.Read(() => proxy.PlaceOrder(Order("fin-bond", 2)));
            // The weight 2 on a "fin" code breaks only FinHasWeight, shown as "Code: Description"
            // plus a line break.
            Assert.Equal(new[] { "Business Error", "FinHasWeight: Financial product should not have a weight" + Environment.NewLine }, box);
        }

        [Fact]
        public void PerformanceReturnsAStringOfTheLength()
        {
            SampleServiceProxy proxy = LoggedOn("testuser", "testpassword");
            // Performance builds new String('x', 7), so the length is 7.
            Assert.Equal(7, MessageBoxes.AssertNone(() => proxy.Performance(7)).Length);
        }

        [Fact]
        public void LogExceptionReachesTheServiceLog()
        {
            LoggedOn("testuser", "testpassword").LogException("disk full");
            Assert.Contains("Client log from testuser: disk full", _service.Log.ToString());
        }

        /// <summary>
        /// The service's Logoff deletes every session of the user, so the old session id no longer
        /// passes.
        /// </summary>
        [Fact]
        public void LogoffEndsTheSessionOnBothSides()
        {
            SampleServiceProxy proxy = new SampleServiceProxy("SampleService", "testuser", "testpassword");
            Guid session = MessageBoxes.AssertNone(proxy.Logon);
            Assert.Null(MessageBoxes.Read(proxy.Logoff));
            // Once logged off, the proxy itself throws ApplicationException instead of calling.
            Assert.Throws<ApplicationException>(() => proxy.Performance(1));
            // The same session id sent on a bare channel is refused by the service.
            Assert.Throws<SecurityAccessDeniedException>(() => Request1(session, "testuser", "testpassword"));
        }

        [Fact]
        public void CallsNeedTheUsersOwnSessionAndAnAllowedOperation()
        {
            // Guid.Empty means Request1 sends no session header, which is refused.
            Assert.Throws<SecurityAccessDeniedException>(() => Request1(Guid.Empty, "testuser", "testpassword"));
            Guid session = MessageBoxes.AssertNone(new SampleServiceProxy("SampleService", "testuser", "testpassword").Logon);
            // testuser's live session with reader's credentials is refused: a session must belong
            // to the caller.
            Assert.Throws<SecurityAccessDeniedException>(() => Request1(session, "reader", "readerpassword"));

            SampleServiceProxy reader = LoggedOn("reader", "readerpassword");
            string[] box = MessageBoxes.Read(() => reader.PlaceOrder(Order("book", 1.5f)));
            // reader holds a valid session but may not call PlaceOrder, so the box is "Security
            // Error".
            Assert.Equal(new[] { "Security Error", "Access is denied." }, box);
        }

        [Fact]
        public void ServiceAgentHandlerShowsATechnicalFaultByIdAndOtherErrorsByMessage()
        {
            SampleServiceProxy proxy = LoggedOn("testuser", "testpassword");
            // new String('x', -1) throws on the service, which logs a new error id and returns a
            // TechnicalError fault.
            string[] box = MessageBoxes.Read(() => proxy.Performance(-1));
            Assert.Equal("Technical Error", box[0]);
            // The id is the text after the last space of the box, and it must match the service's
            // "Technical error {id}" log line.
            string id = box[1].Substring(box[1].LastIndexOf(' ') + 1);
            Assert.Equal("A technical error has occurred and been logged, the identifier is " + id, box[1]);
            Assert.Contains("Technical error " + id, _service.Log.ToString());

            // A non-fault exception under the service agent policy is shown with its own message.
            box = MessageBoxes.Read(() => ExceptionPolicy.HandleException(new TimeoutException("No answer"), "Client Service Agent Exception Policy"));
            Assert.Equal(new[] { "Unexpected Error", "No answer" }, box);
        }

        [Fact]
        public void TraceListenerLogsWithoutLogonThroughTheFormatterWhenSet()
        {
            // The listener sends its entries with these credentials to the "BasicConsoleSSL"
            // endpoint, which needs no logon.
            Globals.Username = "testuser";
            Globals.Password = "testpassword";
            LogEntry entry = new LogEntry();
            entry.Message = "low memory";
            WCFTraceListener listener = new WCFTraceListener();
            // With no Formatter set, the entry's Message is sent as it is; the second call sends
            // the formatter's output instead.
            listener.TraceData(null, "Tests", TraceEventType.Warning, 0, entry);
            listener.Formatter = new BracketFormatter();
            listener.TraceData(null, "Tests", TraceEventType.Warning, 0, entry);
            string log = _service.Log.ToString();
            // Both lines end in a line break, so the first check cannot be satisfied by the
            // bracketed line.
            Assert.Contains("Client log from testuser: low memory" + Environment.NewLine, log);
            Assert.Contains("Client log from testuser: [low memory]" + Environment.NewLine, log);
        }

        /// <summary>
        /// Wraps the message in brackets so the formatted line differs from the unformatted one.
        /// </summary>
        private class BracketFormatter : ILogFormatter
        {
            public string Format(LogEntry log)
            {
                return "[" + log.Message + "]";
            }
        }

        private static SampleServiceProxy LoggedOn(string user, string password)
        {
            SampleServiceProxy proxy = new SampleServiceProxy("SampleService", user, password);
            MessageBoxes.AssertNone(proxy.Logon);
            return proxy;
        }

        /// <summary>
        /// Quantity 1 gives the "1 x book" that the log check expects.
        /// </summary>
        private static ProductOrderEntity Order(string code, float weight)
        {
            ProductOrderEntity order = new ProductOrderEntity();
            order.Product = EntityTests.Product(code, weight);
            order.Quantity = 1;
            return order;
        }

        /// <summary>
        /// Calls Request1 on a bare channel, with the session header only when a session is given.
        /// </summary>
        private static void Request1(Guid session, string user, string password)
        {
            // The factory takes the "SampleService" endpoint from configuration; the user name and
            // password set on it are sent with each message.
            ChannelFactory<ISampleService> factory = new ChannelFactory<ISampleService>("SampleService");
            factory.Credentials.UserName.UserName = user;
            factory.Credentials.UserName.Password = password;
            ISampleService channel = factory.CreateChannel();
            // The scope makes the channel's call use this OperationContext, so a header added to
            // it goes out with Request1.
            using (new OperationContextScope((IContextChannel)channel))
            {
                if (session != Guid.Empty)
                    SessionHeader.AddSessionHeader(OperationContext.Current, session);
                channel.Request1(new Request1RequestMessage());
            }
        }
    }
}
