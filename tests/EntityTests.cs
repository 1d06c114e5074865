/*
 * Checks the business rules of ProductEntity and ProductOrderEntity in two ways. Setters throw a
 * ValidationException carrying exactly one error and keep the previous value. Validate returns
 * every broken rule's code, in order. Product builds a valid product and is shared with
 * ServiceTests for its orders.
 */
using System;
using System.Linq;
using Microsoft.Sample.WCF.Common;
using Microsoft.Sample.WCF.Entities;
using Xunit;

namespace Microsoft.Sample.WCF.Tests
{
    public class EntityTests
    {
        [Fact]
        public void SettersRefuseABadValueAndKeepTheOldOne()
        {
            ProductEntity product = Product("book", 2);
            // The refused sets come after valid ones, so the asserts below prove the old values
            // survived.
            AssertRefused("InvProdCode", () => product.Code = "");
            AssertRefused("InvProdWeight", () => product.Weight = -1);
            Assert.Equal("book", product.Code);
            Assert.Equal(2, product.Weight);

            ProductOrderEntity order = new ProductOrderEntity();
            order.Product = product;
            order.Quantity = 3;
            // Assert.Same, not Equal, proves the very same product object is still held after the
            // null is refused.
            AssertRefused("NOPRODUCT", () => order.Product = null);
            AssertRefused("InvQuantity", () => order.Quantity = 0);
            Assert.Same(product, order.Product);
            Assert.Equal(3, order.Quantity);
        }

        [Fact]
        public void ValidateReturnsEveryBreak()
        {
            // A missing code is reported once, without the weight rules.
            Assert.Equal(new[] { "InvProdCode" }, Codes(new ProductEntity()));
            // Only a lower-case "fin" prefix makes a financial product.
            Assert.Equal(new[] { "NonFinNoWeight" }, Codes(Product("Finance", 0)));
            // A financial code with weight 0 breaks no rule, so the list is empty.
            Assert.Empty(Codes(Product("fin-bond", 0)));
            Assert.Equal(new[] { "FinHasWeight" }, Codes(Product("fin-bond", 1)));

            // A fresh order reports the missing product before the bad quantity; Codes keeps
            // Validate's order, so the order of codes is asserted too.
            Assert.Equal(new[] { "NOPRODUCT", "InvQuantity" }, Codes(new ProductOrderEntity()));
            ProductOrderEntity order = new ProductOrderEntity();
            order.Product = Product("fin-bond", 1);
            // The product's own break, FinHasWeight, comes before the order's InvQuantity.
            Assert.Equal(new[] { "FinHasWeight", "InvQuantity" }, Codes(order));
        }

        public static ProductEntity Product(string code, float weight)
        {
            ProductEntity product = new ProductEntity();
            product.Code = code;
            product.Weight = weight;
            return product;
        }

        private static void AssertRefused(string code, Action set)
        {
            ValidationException exception = Assert.Throws<ValidationException>(set);
            // Assert.Single fails unless the exception carries exactly one error, then its code is
            // compared.
            Assert.Equal(code, Assert.Single(exception.ValidationErrors).Code);
        }

        private static string[] Codes(IBusinessEntity entity)
        {
            return entity.Validate().Select(error => error.Code).ToArray();
        }
    }
}
