using System;
using System.Runtime.Serialization;

namespace Microsoft.Sample.WCF.Common
{
    /// <summary>
    /// Fault detail of an unexpected service error; only the id that the service logged is sent.
    /// </summary>
    [DataContract(Namespace = "http://microsoft.com/sample/wcf")]
    public class TechnicalError
    {
        private Guid _errorId;
        [DataMember]
        public Guid ErrorId
        {
            get { return _errorId; }
            set { _errorId = value; }
        }
    }
}
