using System;
using System.Collections.Generic;

namespace Microsoft.Sample.WCF.Common
{
    /// <summary>
    /// Thrown by an entity setter that refuses a value; ValidationErrors holds the broken rule.
    /// </summary>
    public class ValidationException : Exception
    {
        private List<BusinessError> _validationErrors = new List<BusinessError>();
        public ValidationException(BusinessError error)
            : base(error.Description)
        {
            _validationErrors.Add(error);
        }
        public List<BusinessError> ValidationErrors
        {
            get { return _validationErrors; }
        }
    }
}
