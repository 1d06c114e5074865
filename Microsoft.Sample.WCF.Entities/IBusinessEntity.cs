/*
 * Contract for an entity that returns its rule violations as a list of errors.
 */
using System.Collections.Generic;
using Microsoft.Sample.WCF.Common;

namespace Microsoft.Sample.WCF.Entities
{
    public interface IBusinessEntity
    {
        List<BusinessError> Validate();
    }
}
