using System;

namespace IXVEVO.PC.Common.Attributes
{
    /// <summary>
    /// Custom attribute to indicate the name of a property as it appears 
    /// in a data source.
    /// </summary>
    public class DataFieldNameAttribute : Attribute
    {
        private readonly string _name;

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The name is stored exactly as given, with no null or empty check, so readers of the
        /// attribute must handle either.
        /// </summary>
        public DataFieldNameAttribute(string name)
        {
            _name = name;
        }
    }
}
