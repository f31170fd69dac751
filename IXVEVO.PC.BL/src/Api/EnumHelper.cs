/*
 * Converts enum values to display text and back, steered by the EnumRepresentation attribute on
 * the enum type. Going out, GetDescription returns the numeric value, the EnumDescription text, or
 * a ListNames resource string looked up by that text. An enum without the attribute, or a member
 * without a description, falls back to the member name. Going back, GetEnumByDescription scans
 * every value of the type and compares the caller's text with each member's description, which is
 * translated first for list-name-based enums. A whitespace-tolerant comparison serves as a second
 * chance.
 */
using System;
using System.Reflection;
using IXVEVO.PC.BL.Api.Attributes;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.QC.Common.QCListNames;
using System.Resources;
using System.Text.RegularExpressions;

namespace IXVEVO.PC.BL.Api
{
    public static class EnumHelper
    {
        /// <summary>
        /// Enum.Parse is case-sensitive here. It also accepts a numeric string, even one that names
        /// no member, while an unknown name throws.
        /// </summary>
        public static T Parse<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }
        /// <summary>
        /// Returns an enum description based on its representation:  
        ///     If the representation attribute is not set, returns the enum name.
        /// </summary>
        /// <param name="enumerator">enum-value to get description on</param>
        /// <returns>enum description</returns>
        public static string GetDescription( this Enum enumerator)
        {
            Type type        = enumerator.GetType();
            // get enum presentation attribute
            EnumRepresentationAttribute representAttr = AttributeHelper.GetCustomAttribute<EnumRepresentationAttribute>(type);
            
            if (representAttr == null)
            {
                return enumerator.ToString();
            }

            switch (representAttr.Representation)
            {
                case EnumRepresentations.Numerical:
					return GetDescriptionForNumericRepresentation(enumerator);
                case EnumRepresentations.Text:
                    return GetDescriptionForTextRepresentation(enumerator);
				case EnumRepresentations.ListNamesBased:
					return GetDescriptionForListNamesBasedRepresentation(enumerator);
                default:
                    // A representation value outside the three handled ones throws instead of
                    // falling back to the name.
                    throw new InvalidOperationException( string.Format("Enum representation {0} isn't supported", representAttr.Representation));
            }
        }

		private static string GetTranslationForDescription(string description)
        {
        	// Uses the description as a key into the ListNames resources for ListNames.Culture.
        	// ResourceManager.GetString returns null when the key is missing.
        	return ListNames.ResourceManager.GetString(description, ListNames.Culture);
        }

		private static string GetDescriptionForNumericRepresentation( Enum enumerator )
		{
			// Converting to the enum's own type code yields its underlying integral value, so a
			// member defined as 3 gives "3" whatever the underlying type is.
			object value = Convert.ChangeType( enumerator, enumerator.GetTypeCode() );
			return value.ToString();
		}

		private static string GetDescriptionForTextRepresentation( Enum enumerator )
		{
			EnumDescriptionAttribute descriptionAttr = AttributeHelper.GetCustomAttribute<EnumDescriptionAttribute>( enumerator );
			if(descriptionAttr == null)
				return enumerator.ToString();

			return descriptionAttr.Description;
		}

		private static string GetDescriptionForListNamesBasedRepresentation(Enum enumerator)
		{
			EnumDescriptionAttribute descriptionAttr = AttributeHelper.GetCustomAttribute<EnumDescriptionAttribute>(enumerator);
			if (descriptionAttr == null)
				return enumerator.ToString();
            string    qcDescription = descriptionAttr.Description;
			return GetTranslationForDescription(qcDescription);
		}

        /// <summary>
        /// Returns an enum according to description:  
        ///     If the representation attribute is not set, invokes -  
        ///     Text representation by default.
        /// </summary>
        /// <param name="enumType">type of enum</param>
        /// <param name="description">the description of to find the enum value </param>
        /// <returns>enum value</returns>
        public static Enum GetEnumByDescription(Type enumType, string description )
        {
            EnumRepresentationAttribute representAttr = AttributeHelper.GetCustomAttribute<EnumRepresentationAttribute>(enumType);
            // Only list-name-based enums compare against translated text. Numeric and text
            // representations, and enums without the attribute, compare against the raw
            // description.
            bool useTranslation = false;

            if (representAttr != null && representAttr.Representation == EnumRepresentations.ListNamesBased)
            {
                useTranslation = true;                
            }

            foreach (object o in Enum.GetValues(enumType))
            {
                // Values are tried in the order Enum.GetValues returns them, so when two members
                // share a description the first one returned wins.
                EnumDescriptionAttribute enumDescriptor = AttributeHelper.GetCustomAttribute<EnumDescriptionAttribute>((Enum)o);                
                if (enumDescriptor != null)
                {
                    string currDescription = enumDescriptor.Description;
                    if (useTranslation)
                    { 
                        currDescription = GetTranslationForDescription(currDescription);
                    }

                    // Tries an exact match first, then the whitespace-tolerant one. For example,
                    // "Load  Test" with two spaces matches a description of "Load Test".
                    if (description == currDescription || WorkaroundAreEqualNoSpaces(currDescription, description))
                    {
                        return (Enum)o;
                    }
                } else if( description == o.ToString() || description == ((int)o).ToString() ) 
                {
					return (Enum)o;					
				}
            }            
            // Returns null when nothing matches, so callers must check before casting or using the
            // result.
            return null;
        }
    	
		/// <summary>
		/// workaround for AreEqual returns true if there's a difference in "spaces"
		///   (admin - platform - agent)
		///	 AreEqual(enumVal.Description, val)
		/// </summary>
		private static bool WorkaroundAreEqualNoSpaces(string attrValue, string value)
		{
			bool equal = false;
			try
			{
				// Runs only when the stored description contains a space; otherwise the result
				// stays false. The caller's text is collapsed to single spaces and turned into a
				// pattern in which each space becomes \s+. That pattern is tested against the
				// stored text, then the same is done the other way round, and both tests must
				// match. The patterns are not anchored, so each side only has to occur somewhere
				// within the other.
				if (attrValue.Contains(" "))
				{
					string singleSpacedValue = Regex.Replace(value, @"\s+", " "); //single out multiple whitespace
					Regex rgx = new Regex(singleSpacedValue.Replace(" ", @"\s+"));
					equal = rgx.IsMatch(attrValue);
					if (equal)
					{
						string singleSpacedAttrValue = Regex.Replace(attrValue, @"\s+", " "); //single out multiple whitespace
						rgx = new Regex(singleSpacedAttrValue.Replace(" ", @"\s+"));
						equal = rgx.IsMatch(value);
					}
				}
			}
			catch (Exception)
			{
			}
			return equal;
		}

    }
}
