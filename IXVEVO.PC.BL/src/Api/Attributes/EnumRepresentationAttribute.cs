/*
 * Enum-level attribute that chooses how EnumHelper turns the enum's values into text: as their
 * number, as their EnumDescription text, or as a resource string looked up by that text.
 */
using System;

namespace IXVEVO.PC.BL.Api.Attributes
{
    /// <summary>
    /// Allowed on enum types only, at most once per enum, and not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false, Inherited = false)]
    public class EnumRepresentationAttribute : Attribute
    {

        private EnumRepresentations _representation;
        public EnumRepresentationAttribute(EnumRepresentations representation)
            : base()
        {
            _representation = representation;
        }
        public EnumRepresentations Representation
        {
            get      {          return _representation;      }
            set      {          _representation = value;      }
        }

    }
}
