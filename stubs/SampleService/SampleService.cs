// Stand-in for the sample service that the client common part calls; the service itself is not
// part of this project. It implements ISampleService over the Security part's database, and its
// hosts (App.config) plug in UserNamePasswordDatabaseValidator and OperationAuthorization.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.ServiceModel;
using System.Threading;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Sample.WCF.Common;
using Microsoft.Sample.WCF.Contracts;
using Microsoft.Sample.WCF.Entities;

namespace Microsoft.Sample.WCF.Stubs.Service
{
    public class SampleService : ISampleService
    {
        public Guid Logon()
        {
            try
            {
                Guid sessionId = Guid.NewGuid();
                Database database = DatabaseFactory.CreateDatabase();
                DbCommand command = database.GetSqlStringCommand("INSERT INTO Session (SessionId, UserId) SELECT @SessionId, UserId FROM [User] WHERE Name=@Name");
                database.AddInParameter(command, "@SessionId", DbType.Guid, sessionId);
                database.AddInParameter(command, "@Name", DbType.String, UserName);
                database.ExecuteScalar(command);
                Console.WriteLine("{0} logged on, session {1}", UserName, sessionId);
                return sessionId;
            }
            catch (Exception exception)
            {
                throw TechnicalFault(exception);
            }
        }

        /// <summary>
        /// OperationAuthorization takes the Session header off the message when it checks it, so
        /// the session ended here is found by the user that it belongs to.
        /// </summary>
        public void Logoff()
        {
            try
            {
                Database database = DatabaseFactory.CreateDatabase();
                DbCommand command = database.GetSqlStringCommand("DELETE FROM Session WHERE UserId IN (SELECT UserId FROM [User] WHERE Name=@Name)");
                database.AddInParameter(command, "@Name", DbType.String, UserName);
                database.ExecuteScalar(command);
                Console.WriteLine("{0} logged off", UserName);
            }
            catch (Exception exception)
            {
                throw TechnicalFault(exception);
            }
        }

        public Request1ResponseMessage Request1(Request1RequestMessage request)
        {
            Request1ResponseMessage response = new Request1ResponseMessage();
            response.Request1Data = String.Format("{0} ({1})", request.Request1Data, request.Language);
            return response;
        }

        public void PlaceOrder(ProductOrderEntity request)
        {
            BusinessError[] errors = request.Validate().ToArray();
            if (errors.Length > 0)
                throw new FaultException<BusinessError[]>(errors, "The order breaks business rules");
            Console.WriteLine("Order placed: {0} x {1}", request.Quantity, request.Product.Code);
        }

        public string Performance(int length)
        {
            try
            {
                return new String('x', length);
            }
            catch (Exception exception)
            {
                throw TechnicalFault(exception);
            }
        }

        public void LogException(string exceptionDetails)
        {
            Console.WriteLine("Client log from {0}: {1}", UserName, exceptionDetails);
        }

        private static string UserName
        {
            get { return OperationContext.Current.ServiceSecurityContext.PrimaryIdentity.Name; }
        }

        private static FaultException<TechnicalError> TechnicalFault(Exception exception)
        {
            TechnicalError error = new TechnicalError();
            error.ErrorId = Guid.NewGuid();
            Console.WriteLine("Technical error {0}: {1}", error.ErrorId, exception);
            return new FaultException<TechnicalError>(error, "A technical error has occurred");
        }
    }

    /// <summary>
    /// The same service behind the "BasicConsoleSSL" endpoint, whose host checks the user name and
    /// password but no session, so that WCFTraceListener logs without a logon.
    /// </summary>
    public class ConsoleService : SampleService { }

    public static class Program
    {
        public static void Main()
        {
            Start();
            Console.WriteLine("Sample service stand-in running; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Creates the database anew from the Security part's script and opens both hosts.
        /// </summary>
        public static void Start()
        {
            Database database = DatabaseFactory.CreateDatabase();
            database.ExecuteScalar(database.GetSqlStringCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Security.sql"))));
            new ServiceHost(typeof(SampleService)).Open();
            new ServiceHost(typeof(ConsoleService)).Open();
        }
    }
}
