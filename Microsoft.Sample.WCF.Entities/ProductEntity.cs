/*
 * Holds a product's code and weight as a WCF data contract and checks them in two ways. Each
 * property setter runs a static check and throws ValidationException on failure. Validate reruns
 * the same checks on the stored fields, because fields left at their defaults (null code, zero
 * weight) never pass through a setter. It also adds cross-field rules linking a "fin" code prefix
 * to a zero weight, and collects every failure instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Microsoft.Sample.WCF.Common;

namespace Microsoft.Sample.WCF.Entities
{
    [DataContract(Namespace = "http://microsoft.com/sample/wcf")]
    public class ProductEntity : IBusinessEntity
    {
        private string _code;
        [DataMember]
        public string Code
        {
            get { return _code; }
            // A rejected value throws before the assignment, so the previous code is kept.
            set
            {
                // Perform validation
                BusinessError error = CheckCode(value);
                if (error != BusinessError.Success)
                    throw new ValidationException(error);

                // Assign
                _code = value;
            }
        }
        /// <summary>
        /// Null and empty both fail, but a whitespace-only code such as " " passes.
        /// </summary>
        private static BusinessError CheckCode(string value)
        {
            BusinessError error = BusinessError.Success;

            if (String.IsNullOrEmpty(value))
            {
                error = new BusinessError("InvProdCode", "Invalid product code, cannot be null or empty");
            }

            // Return
            return error;
        }

        private float _weight;
        [DataMember]
        public float Weight
        {
            get { return _weight; }
            set
            {
                // Perform validation
                BusinessError error = CheckWeight(value);
                if (error != BusinessError.Success)
                    throw new ValidationException(error);

                // Assign
                _weight = value;
            }
        }

        /// <summary>
        /// Zero passes here; whether zero is acceptable is decided by the prefix rule in Validate.
        /// </summary>
        private static BusinessError CheckWeight(float value)
        {
            BusinessError error = BusinessError.Success;

            // NaN compares false with 0, so a NaN weight passes this check.
            if (value < 0)
            {
                error = new BusinessError("InvProdWeight", "Invalid weight, must be 0 or greater");
            }

            // Return
            return error;
        }

        /// <summary>
        /// Returns a new list on every call, empty when all rules hold and never null.
        /// </summary>
        public List<BusinessError> Validate()
        {
            List<BusinessError> errors = new List<BusinessError>();
            BusinessError error;

            // Check properties
            error = CheckCode(_code);
            if (error != BusinessError.Success) errors.Add(error);

            error = CheckWeight(_weight);
            if (error != BusinessError.Success) errors.Add(error);

            // The null guards skip both prefix rules when the code is null, so a null code yields
            // only InvProdCode plus any weight error. StartsWith is case-sensitive, so "FIN1"
            // counts as non-financial. Example: code "fin01" with weight 2.5 gives FinHasWeight;
            // code "" with weight 0 fails CheckCode and also gets NonFinNoWeight.
            if (_code != null && _code.StartsWith("fin") && (_weight != 0))
            {
                errors.Add(new BusinessError("FinHasWeight", "Financial product should not have a weight"));
            }
            else if (_code != null && !_code.StartsWith("fin") && (_weight == 0))
            {
                errors.Add(new BusinessError("NonFinNoWeight", "Non-financial product must have a weight"));
            }

            // Return
            return errors;
        }
    }
}
