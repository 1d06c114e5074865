/*
 * Writes a session Guid into an outgoing SOAP header and reads it back from incoming headers, both
 * under the same name and namespace.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel;

namespace Microsoft.Sample.WCF.Security
{
    public static class SessionHeader
    {
        public static void AddSessionHeader(OperationContext context, Guid id)
        {
            // The true argument marks the header mustUnderstand.
            MessageHeader header = MessageHeader.CreateHeader("Session", "http://samplevendor.example/sample/wcf", id, true);
            context.OutgoingMessageHeaders.Add(header);
        }
        public static Guid GetSessionHeader(OperationContext context)
        {
            Guid id = Guid.Empty;
            int index=context.IncomingMessageHeaders.FindHeader("Session", "http://samplevendor.example/sample/wcf");
            // A missing header yields Guid.Empty; a found one is read and then removed from the
            // incoming headers.
            if (index >= 0)
            {
                id= context.IncomingMessageHeaders.GetHeader<Guid>(index);
                context.IncomingMessageHeaders.RemoveAt(index);
            }
            return id;
        }
    }
}
