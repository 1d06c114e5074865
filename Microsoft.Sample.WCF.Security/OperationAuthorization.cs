/*
 * Decides for each incoming WCF message whether the caller may proceed: metadata-exchange Get
 * requests pass outright, and any other request needs a valid session and then an allowed
 * operation matching its action. Both checks query the database through the shared _db, keyed by
 * the caller's identity name; only the Logon action passes the session check without a session
 * header.
 */
using System;
using System.ServiceModel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Data;

namespace Microsoft.Sample.WCF.Security
{
    public class OperationAuthorization:ServiceAuthorizationManager
    {
        /// <summary>
        /// Built once from the default configured database; both database checks share it.
        /// </summary>
        private Database _db = DatabaseFactory.CreateDatabase();
        protected override bool CheckAccessCore(OperationContext operationContext)
        {
            bool access=false;
            string action = operationContext.RequestContext.RequestMessage.Headers.Action;
            string name= operationContext.ServiceSecurityContext.PrimaryIdentity.Name;
            Console.WriteLine("Checking if {0} can perform {1}",name, action);
            // Metadata requests skip both database queries; a failed session check leaves access
            // false without calling CheckOperation.
            if (MexRequest(operationContext))
            {
                access = true;
            }
            else if(CheckSession(operationContext))
            {
                access = CheckOperation(operationContext);
            }
            return access;
        }
        private bool MexRequest(OperationContext operationContext)
        {
            bool mexRequest = false;
            // All three must match, so other actions on the mex endpoint fall through to the
            // session check.
            if (operationContext.EndpointDispatcher.ContractName == "IMetadataExchange"
                && operationContext.EndpointDispatcher.ContractNamespace == "http://schemas.microsoft.com/2006/04/mex"
                && operationContext.IncomingMessageHeaders.Action == "http://schemas.xmlsoap.org/ws/2004/09/transfer/Get")
            {
                mexRequest = true;
            }
            
            return mexRequest;
        }
        private bool CheckSession(OperationContext operationContext)
        {
            bool valid = true;
            string action = operationContext.RequestContext.RequestMessage.Headers.Action;
            string name = operationContext.ServiceSecurityContext.PrimaryIdentity.Name;
            
            Guid id = Guid.Empty;
            if (action!= "http://microsoft.com/sample/wcf/ISampleService/Logon")
            {
                // This also removes the Session header from the incoming headers, so a second read
                // in the same request returns Guid.Empty.
                id = SessionHeader.GetSessionHeader(operationContext);
                if (id != Guid.Empty)
                {
                    //Lookup Session
                    DbCommand command = _db.GetSqlStringCommand("SELECT Count(*) FROM Session INNER JOIN [User] ON [User].UserId=Session.UserId WHERE [User].Name=@Name AND SessionId=@SessionId");
                    _db.AddInParameter(command, "@Name", DbType.String, name);
                    _db.AddInParameter(command, "@SessionId", DbType.Guid, id);
                    int count = Convert.ToInt32(_db.ExecuteScalar(command));
                    // Exactly one row must join the session id to a user of this name; zero rows,
                    // or a duplicate giving two, rejects the request.
                    valid = (count == 1);
                }
                else
                {
                    //Not a logon action but no sessionid.
                    valid = false;
                }
            }
            else
            {
                valid = true;
            }
            return valid;
        }
        private bool CheckOperation(OperationContext operationContext)
        {
            bool access = false;
            string action = operationContext.RequestContext.RequestMessage.Headers.Action;
            string name = operationContext.ServiceSecurityContext.PrimaryIdentity.Name;
            DbCommand command = _db.GetSqlStringCommand("SELECT Operation FROM AllowedOperations INNER JOIN [User] ON [User].UserId=AllowedOperations.UserId WHERE [User].Name=@Name");
            _db.AddInParameter(command, "@Name", DbType.String, name);
            using(IDataReader reader = _db.ExecuteReader(command))
            {
                // Stops at the first row whose Operation equals the action by an ordinal,
                // case-sensitive match; a user with no rows gets false.
                while(reader.Read() && !access)
                {
                    access = (string)reader[0] == action;
                }
            }
            return access;
        }
    }
}
