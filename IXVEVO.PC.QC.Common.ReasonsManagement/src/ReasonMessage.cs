/*
 * Builds display text from a format template by filling numbered placeholders with values read,
 * through reflection, from a SummaryReason's properties that carry PropertyLabelAttribute.
 * GetMessageFromSummaryReason looks up each label in list order, so the i-th label fills {i}; a
 * value labelled "Filter" first goes through the translator delegate given at construction. When
 * enabled, lines whose value is "0" are cut from the template, and colons can be turned into dots,
 * before String.Format runs. Both edits overwrite Text, so they stay in place for later calls on
 * the same instance.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.QC.Common;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class ReasonMessage
    {
        #region Members

        /// <summary>
        /// Read only for values labelled "Filter", and used without a null check, so it must be set
        /// whenever that label is listed.
        /// </summary>
        private readonly Delegate m_DGetLogicalRepresentationForPhysicalFilter;

        #endregion

        public string Text{ get; set; }

        /// <summary>
        /// Properties Labels for blanks, properties can be retrieved from summaryReason instance using 'PropertyLabel' attribute
        /// </summary>
        public List<string>  PropertiesLabelsForBlanks  = new List<string>();

        /// <summary>
        /// Removes each template line whose filled value is exactly "0"; the cutting happens in
        /// GetMessageFromSummaryReason.
        /// </summary>
        public bool HideLinesIfValueIsZero { get; set; }
        /// <summary>
        /// When any value is "0", every colon in the whole text is replaced, not only the one on
        /// that value's line.
        /// </summary>
        public bool ReplaceColonWithDotIfValueIsZero { get; set; }

        /// <summary>
        /// A template with no values, returned as it stands.
        /// </summary>
        public ReasonMessage(string text)
            : this(text, null, null, false, false)
        {
        }

        public ReasonMessage(string text, List<string> propertiesForBlanks)
            : this(text, propertiesForBlanks, null, false, false)
        {
        }

        public ReasonMessage(string text, List<string> propertiesForBlanks, Delegate translator, bool hideLinesIfValueIsNull)
            : this(text, propertiesForBlanks, translator, hideLinesIfValueIsNull, false)
        {
        }

        /// <summary>
        /// The hideLinesIfValueIsNull argument sets HideLinesIfValueIsZero, which tests for the
        /// text "0". The given list replaces the field's initial empty list, so passing null leads
        /// to the raw-text return.
        /// </summary>
        public ReasonMessage(string text, List<string> propertiesForBlanks, Delegate translator, bool hideLinesIfValueIsNull, bool replaceColonWithDotIfValueIsZero)
        {
            Text = text;
            PropertiesLabelsForBlanks = propertiesForBlanks;
            m_DGetLogicalRepresentationForPhysicalFilter = translator;
            HideLinesIfValueIsZero = hideLinesIfValueIsNull;
            ReplaceColonWithDotIfValueIsZero = replaceColonWithDotIfValueIsZero;
        }

        public string GetMessageFromSummaryReason(SummaryReason summaryReason)
        {
            // A null label list returns Text unformatted, so braces stay literal. An empty list
            // still goes through String.Format with no arguments, so any brace in Text must then
            // be escaped.
            if (PropertiesLabelsForBlanks == null)
            {
                return Text;
            }

            string[] propertiesValuesForBlanks = new string[PropertiesLabelsForBlanks.Count];
            int propertyIndex = 0;

            //Holds the index of the properties that need to be pulled from the reason message and
            //whose value is 0
            var indexesOfValuesToHide = new List<int>();

            //Loop to retrieve value for first part of reason string
            foreach (string propertyLabelAttribute in PropertiesLabelsForBlanks)
            {
                var propertyValue = GetPropertyValueByPropertyAttribute(summaryReason, propertyLabelAttribute);

                if (propertyValue == null)
                {
                    throw new NullReferenceException(string.Format(Messages.PROPERTY_NULL_IN_REASON_MESSAGE, propertyLabelAttribute));
                }

                var propertyValueAsStr = propertyValue.ToString();
                propertiesValuesForBlanks[propertyIndex] = propertyValueAsStr;

                if (propertyLabelAttribute == "Filter")
                {
                    propertiesValuesForBlanks[propertyIndex] = GetTranslatedFilterString(m_DGetLogicalRepresentationForPhysicalFilter, propertyValueAsStr);
                }

                // The zero test runs on the final text, after any filter translation, and matches
                // only "0" exactly, so "0.0" or " 0" are kept.
                if (propertiesValuesForBlanks[propertyIndex] == "0")
                {
                    indexesOfValuesToHide.Add(propertyIndex);
                }

                propertyIndex++;
            }

            if (HideLinesIfValueIsZero)
            {
                foreach (int index in indexesOfValuesToHide)
                {
                    // Cuts the whole line holding the placeholder, through the next newline.
                    // Example: "A\nB: {1}\nC" with value 0 becomes "A\nC".
                    int startIndexOfCommonProperty = Text.IndexOf("{" + index + "}");
                    // LastIndexOf gives -1 when the placeholder is on the first line, so adding
                    // one starts the cut at index 0.
                    int lineStartOfCommonProperty = Text.LastIndexOf('\n', startIndexOfCommonProperty) + 1;

                    string secondPart = Text.Substring(startIndexOfCommonProperty);

                    int secondPartLineEnd = secondPart.IndexOf("\n");

                    string relevantSecondPart;
                    // On the last line there is no following newline, so everything from the line
                    // start is dropped: "A\nB: {1}" becomes "A\n", keeping the newline before it.
                    if (secondPartLineEnd == -1)
                    {
                        relevantSecondPart = string.Empty;
                    }
                    else
                    {
                        relevantSecondPart = secondPart.Substring(secondPartLineEnd + "\n".Length);
                    }

                    // Cutting leaves the remaining placeholder numbers unchanged, so later indexes
                    // are still found by IndexOf on the shortened Text.
                    Text = Text.Substring(0, lineStartOfCommonProperty) + relevantSecondPart;
                }
            }

            // indexesOfValuesToHide is filled whether or not hiding is on, so this swap also works
            // by itself.
            if (ReplaceColonWithDotIfValueIsZero && indexesOfValuesToHide.Count > 0)
            {
                Text = Text.Replace(Strings.Colon, Strings.Dot);    
            }

            // Values for cut lines are still passed but no longer referenced, which String.Format
            // accepts.
            return String.Format(Text, propertiesValuesForBlanks);
        }

        private static string GetTranslatedFilterString(Delegate translator, string filter)
        {
            // Invokes the delegate's method by name on its target. The flags omit Public and
            // Static, so only a non-public instance method binds; it must take one string and
            // return a string.
            return (string)translator.Target.GetType().InvokeMember(translator.Method.Name, System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy, null, translator.Target, new object[] { filter });
        }

        private static string GetPropertyValueByPropertyAttribute(SummaryReason summaryReason, string propertyLabelAttribute)
        {
            // GetProperties() returns public properties only, so a label on a non-public property
            // is never found, even though its getter would be fetched with nonPublic set to true.
            var properties = summaryReason.GetType().GetProperties();
            //go over properties in class
            foreach (var propertyInfo in properties)
            {
                var customAttributes = propertyInfo.GetCustomAttributes(typeof(PropertyLabelAttribute), true);
                //go over property custom attributes
                foreach (var customAttribute in customAttributes)
                {
                    // The first property whose label matches wins; attributes declared on
                    // inherited members are read too.
                    if (((PropertyLabelAttribute)customAttribute).GetPropertyLabel() == propertyLabelAttribute)
                    {
                        return propertyInfo.GetGetMethod(true).Invoke(summaryReason, new object[0]).ToString();
                    }
                }
            }

            // No matching label throws NullReferenceException naming the label and the summary's
            // type.
            throw new NullReferenceException(String.Format(Messages.NO_PROPERTY_WITH_ATTRIBUTE_VALUE, propertyLabelAttribute, summaryReason.GetType()));
        }
    }
}
