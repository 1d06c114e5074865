/*
 * Checks a user name and password by hashing the password and comparing it byte by byte with the
 * hash stored for that name in the User table; any mismatch throws, and returning normally means
 * the credentials are accepted.
 */
using System;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

namespace Microsoft.Sample.WCF.Security
{
    public class UserNamePasswordDatabaseValidator:UserNamePasswordValidator
    {
        public override void Validate(string userName, string password)
        {
            if( null == userName || null == password )
            {
                throw new ArgumentNullException();
            }

            // The UTF-8 bytes are hashed with SHA-256, giving 32 bytes that the stored value must
            // equal.
            byte[] passwordBuffer = System.Text.Encoding.UTF8.GetBytes(password);
            
            // Get a hash of the password
            System.Security.Cryptography.SHA256Managed shaHashAlgorithm =
                new System.Security.Cryptography.SHA256Managed();
            byte[] hashedPassword = shaHashAlgorithm.ComputeHash(passwordBuffer);

            // Look up a password in the database.
            Database database = DatabaseFactory.CreateDatabase();
            DbCommand command = database.GetSqlStringCommand(
                                      "SELECT HashedPassword FROM [User] WHERE Name=@Name");
            database.AddInParameter(command, "@Name", System.Data.DbType.String, userName);
            // A missing user row returns null, and a value that is not a byte array becomes null
            // through the as cast; either way isEqual starts false.
            byte[] hashedPasswordFromDb = database.ExecuteScalar(command) as byte[];

            // Compare the hash of the password from the database with the hash of the password provided.
            bool isEqual = hashedPasswordFromDb != null && hashedPassword.Length == hashedPasswordFromDb.Length;
            // The loop stops at the first differing byte.
            for (int i = 0; i < hashedPassword.Length && isEqual; ++i)
            {
                isEqual = hashedPassword[i] == hashedPasswordFromDb[i];
            }

            // wrong username or password
            if (!isEqual)
            {
                // Unknown names and wrong passwords give the same message.
                throw new SecurityTokenException("Unknown Username or Password");
            }
        }
    }
}
