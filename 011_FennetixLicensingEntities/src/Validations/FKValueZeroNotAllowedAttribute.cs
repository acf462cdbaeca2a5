/*
 * Validation attribute that unboxes the value as an int and rejects it only when it equals 0, so 7
 * passes and 0 fails.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Fennetix.Licensing.Entities.Validations
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false)]
    public class FKValueZeroNotAllowedAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            return (int)value != 0;
        }
    }
}
