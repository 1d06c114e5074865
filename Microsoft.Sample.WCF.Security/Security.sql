-- Schema and data of the database that UserNamePasswordDatabaseValidator and
-- OperationAuthorization read (SQLite). HashedPassword is the SHA-256 of the UTF-8 password:
-- testuser/testpassword may call every ISampleService operation, reader/readerpassword only
-- Logon, Request1 and Logoff.
DROP TABLE IF EXISTS AllowedOperations;
DROP TABLE IF EXISTS Session;
DROP TABLE IF EXISTS [User];
CREATE TABLE [User] (UserId INTEGER PRIMARY KEY, Name TEXT NOT NULL UNIQUE, HashedPassword BLOB NOT NULL);
CREATE TABLE Session (SessionId BLOB PRIMARY KEY, UserId INTEGER NOT NULL REFERENCES [User] (UserId));
CREATE TABLE AllowedOperations (UserId INTEGER NOT NULL REFERENCES [User] (UserId), Operation TEXT NOT NULL);
INSERT INTO [User] VALUES (1, 'testuser', X'9f735e0df9a1ddc702bf0a1a7b83033f9f7153a00c29de82cedadc9957289b05');
INSERT INTO [User] VALUES (2, 'reader', X'4e3d77a88c696a7765fb507174fc4e556de2bfa694e672a5e1459edf622f085c');
INSERT INTO AllowedOperations VALUES
    (1, 'http://microsoft.com/sample/wcf/ISampleService/Logon'),
    (1, 'http://microsoft.com/sample/wcf/ISampleService/Request1'),
    (1, 'http://microsoft.com/sample/wcf/ISampleService/PlaceOrder'),
    (1, 'http://microsoft.com/sample/wcf/ISampleService/Logoff'),
    (1, 'http://microsoft.com/sample/wcf/ISampleService/Performance'),
    (1, 'http://microsoft.com/sample/wcf/ISampleService/LogException'),
    (2, 'http://microsoft.com/sample/wcf/ISampleService/Logon'),
    (2, 'http://microsoft.com/sample/wcf/ISampleService/Request1'),
    (2, 'http://microsoft.com/sample/wcf/ISampleService/Logoff');
