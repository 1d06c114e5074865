/*
 * Pairs a product with an order quantity as a WCF data contract. As with the product, each setter
 * validates through a static check and throws ValidationException on failure, while Validate
 * collects errors without throwing. Validate first merges the nested product's errors and then
 * adds its own, so one call reports problems at both levels in that order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Microsoft.Sample.WCF.Common;

namespace Microsoft.Sample.WCF.Entities
{
    [DataContract(Namespace = "http://microsoft.com/sample/wcf")]
    public class ProductOrderEntity : IBusinessEntity
    {
        private ProductEntity _product;
        [DataMember]
        public ProductEntity Product
        {
            get { return _product; }
            // A rejected value throws before the assignment, so the previous product is kept.
            set
            {
                //Perform Validation
                BusinessError error = CheckProduct(value);
                if (error != BusinessError.Success)
                    throw new ValidationException(error);

                // Assign
                _product = value;
            }
        }

        /// <summary>
        /// Only null is rejected; the product's own fields are not checked here, so a product whose
        /// code was never set can still be assigned.
        /// </summary>
        private static BusinessError CheckProduct(ProductEntity value)
        {
            BusinessError error = BusinessError.Success;

            if (value == null)
            {
                error = new BusinessError("NOPRODUCT", "No product specified");
            }
            // Return
            return error;
        }

        private int _quantity;
        [DataMember]
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                // Perform Validation
                BusinessError error = CheckQuantity(value);
                if (error != BusinessError.Success)
                    throw new ValidationException(error);

                // Assign
                _quantity = value;
            }
        }

        private static BusinessError CheckQuantity(int value)
        {
            BusinessError error = BusinessError.Success;

            // Zero and negatives fail, so an order whose quantity was never set fails Validate
            // until Quantity is assigned.
            if (value < 1)
            {
                error = new BusinessError("InvQuantity", "Invalid quantity, must be 1 or more");
            }

            // Return
            return error;
        }

        /// <summary>
        /// Example: a new order with no product and no quantity returns NOPRODUCT then InvQuantity.
        /// An order for a product with code "fin1" and weight 3, and quantity 2, returns only
        /// FinHasWeight.
        /// </summary>
        public List<BusinessError> Validate()
        {
            List<BusinessError> errors = new List<BusinessError>();
            BusinessError error;

            // Check nested
            if (_product != null)
            {
                errors.AddRange(_product.Validate());
            }

            // Check Business Rules
            error = CheckProduct(_product);
            if (error != BusinessError.Success) errors.Add(error);

            // Check Business Rules
            error = CheckQuantity(_quantity);
            if (error != BusinessError.Success) errors.Add(error);

            // Return
            return errors;
        }
    }
}
