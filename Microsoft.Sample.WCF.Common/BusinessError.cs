using System.Runtime.Serialization;

namespace Microsoft.Sample.WCF.Common
{
    /// <summary>
    /// One broken business rule. Success is the shared instance that the entities' checks return
    /// when a rule holds, so they compare against it by reference.
    /// </summary>
    [DataContract(Namespace = "http://microsoft.com/sample/wcf")]
    public class BusinessError
    {
        public static readonly BusinessError Success = new BusinessError(null, null);

        private string _code;
        private string _description;
        public BusinessError(string code, string description)
        {
            _code = code;
            _description = description;
        }
        [DataMember]
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }
        [DataMember]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }
}
