// A short example that uses the client common part as its callers do: the proxy with the service
// agent exception policy, the client exception policy and the trace listener, all configured in
// App.config. It needs the service stand-in running, and a display for the message boxes.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Sample.WCF.Client.Common;
using Microsoft.Sample.WCF.Contracts;
using Microsoft.Sample.WCF.Entities;

namespace Microsoft.Sample.WCF.Example
{
    public static class Program
    {
        public static void Main()
        {
            // A console program has no message loop: without this, the first message box leaves a
            // Windows Forms synchronization context on this thread, to which Mono's HTTP client can
            // post the completion of a later call, and that call then never returns.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SampleServiceProxy proxy = new SampleServiceProxy("SampleService", "testuser", "testpassword");
            Console.WriteLine("Logon: session {0}", proxy.Logon());
            Request1RequestMessage request = new Request1RequestMessage();
            request.Language = "en";
            request.Request1Data = "hello";
            Console.WriteLine("Request1: {0}", proxy.Request1(request).Request1Data);
            Console.WriteLine("Performance(12): {0}", proxy.Performance(12));
            proxy.PlaceOrder(Order("book", 1.5f));
            Console.WriteLine("PlaceOrder of a book: accepted");
            // A financial product must not weigh anything: a "Business Error" box.
            proxy.PlaceOrder(Order("fin-bond", 2));
            Console.WriteLine("PlaceOrder of a weighing bond: refused, as the box showed");
            proxy.LogException("Example: details of a client exception");
            Console.WriteLine("LogException: sent");
            proxy.Logoff();
            Console.WriteLine("Logoff: session ended");

            // reader may not place orders: a "Security Error" box.
            SampleServiceProxy reader = new SampleServiceProxy("SampleService", "reader", "readerpassword");
            reader.Logon();
            reader.PlaceOrder(Order("book", 1.5f));
            reader.Logoff();
            Console.WriteLine("PlaceOrder as reader: refused, as the box showed");

            // An empty product code is refused by the entity: a "Validation error" box.
            try
            {
                new ProductEntity().Code = "";
            }
            catch (Exception exception)
            {
                if (ExceptionPolicy.HandleException(exception, "Client Exception Policy"))
                    throw;
            }

            Globals.Username = "testuser";
            Globals.Password = "testpassword";
            LogEntry entry = new LogEntry();
            entry.Message = "Example: written through WCFTraceListener";
            new WCFTraceListener().TraceData(null, "Example", TraceEventType.Information, 0, entry);
            Console.WriteLine("WCFTraceListener: entry sent");
        }

        private static ProductOrderEntity Order(string code, float weight)
        {
            ProductOrderEntity order = new ProductOrderEntity();
            order.Product = new ProductEntity();
            order.Product.Code = code;
            order.Product.Weight = weight;
            order.Quantity = 1;
            return order;
        }
    }
}
