/*
 * Attribute that attaches a free-text description to an enum member or other target. EnumHelper
 * reads it to turn enum values into display text or resource keys, and to turn that text back into
 * values.
 */
using System;

namespace IXVEVO.PC.BL.Api.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public class EnumDescriptionAttribute : Attribute
    {

        /// <summary>
        /// The initial empty value never survives, because the only constructor always overwrites
        /// it, even with null.
        /// </summary>
        private string _description = String.Empty;
        public EnumDescriptionAttribute(string description) : base()
        {
            _description = description;
        }

        public string Description
        {
            get      {          return _description;      }
            set      {          _description = value;      }
        }

    }
}
