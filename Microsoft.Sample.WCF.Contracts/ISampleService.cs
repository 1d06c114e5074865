/*
 * Declares the WCF service contract and the data contracts that its Request1 operation exchanges.
 * Every operation declares two fault types, so a caller may get an array of business errors or a
 * single technical error instead of a normal reply. Request messages inherit a required language
 * from BaseRequest, and responses derive from an empty BaseResponse.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using Microsoft.Sample.WCF.Entities;

namespace Microsoft.Sample.WCF.Contracts
{
    [ServiceContract(Namespace = "http://microsoft.com/sample/wcf")]
    public interface ISampleService
    {
        /// <summary>
        /// Business errors are declared as an array, so one fault can carry several failures
        /// together.
        /// </summary>
        [FaultContract(typeof(Microsoft.Sample.WCF.Common.BusinessError[]))]  
        [FaultContract(typeof(Microsoft.Sample.WCF.Common.TechnicalError))]        
        [OperationContract]
        Guid Logon();

        [FaultContract(typeof(Microsoft.Sample.WCF.Common.BusinessError[]))]  
        [FaultContract(typeof(Microsoft.Sample.WCF.Common.TechnicalError))]        
        [OperationContract]
        Request1ResponseMessage Request1(Request1RequestMessage request);

        [FaultContract(typeof(Microsoft.Sample.WCF.Common.BusinessError[]))]   
        [FaultContract(typeof(Microsoft.Sample.WCF.Common.TechnicalError))]        
        [OperationContract]
        void PlaceOrder(ProductOrderEntity request);

        [FaultContract(typeof(Microsoft.Sample.WCF.Common.BusinessError[]))]   
        [FaultContract(typeof(Microsoft.Sample.WCF.Common.TechnicalError))]        
        [OperationContract]
        void Logoff();

        [FaultContract(typeof(Microsoft.Sample.WCF.Common.BusinessError[]))]
        [FaultContract(typeof(Microsoft.Sample.WCF.Common.TechnicalError))]        
        [OperationContract]
        string Performance(int length);

        [FaultContract(typeof(Microsoft.Sample.WCF.Common.BusinessError[]))]
        [FaultContract(typeof(Microsoft.Sample.WCF.Common.TechnicalError))]        
        [OperationContract]
        void LogException(string exceptionDetails);
    }


    #region Request1

    [DataContract(Namespace = "http://microsoft.com/sample/wcf")]
    public class BaseRequest
    {
        private string _language;
        /// <summary>
        /// IsRequired=true makes deserialization of an incoming request fail when the Language
        /// element is absent, so every request derived from BaseRequest must send it.
        /// </summary>
        [DataMember(IsRequired=true)]
        public string Language
        {
            get { return _language; }
            set { _language = value; }
        }
    }
    
    [DataContract(Namespace = "http://microsoft.com/sample/wcf")]  
    public class Request1RequestMessage : BaseRequest
    {
        private string _request1Data;
        /// <summary>
        /// Unlike Language, this member is optional; if the element is missing, the field stays
        /// null.
        /// </summary>
        [DataMember]
        public string Request1Data
        {
            get { return _request1Data; }
            set { _request1Data = value; }
        }
    }

    /// <summary>
    /// Has no data members, so a response's serialized content comes only from the derived class.
    /// </summary>
    [DataContract(Namespace = "http://microsoft.com/sample/wcf")]
    public class BaseResponse
    {

    }

    [DataContract(Namespace = "http://microsoft.com/sample/wcf")]    
    public class Request1ResponseMessage : BaseResponse
    {
        /// <summary>
        /// Shares its name with the request's member but is a separate contract field, set
        /// independently on the reply.
        /// </summary>
        private string _request1Data;
        [DataMember]
        public string Request1Data
        {
            get { return _request1Data; }
            set { _request1Data = value; }
        }
    }

    #endregion
}
