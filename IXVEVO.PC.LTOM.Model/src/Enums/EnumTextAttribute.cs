using System.ComponentModel;
using System.Resources;


namespace IXVEVO.PC.LTOM.Model.Enums
{
    /// <summary>
    /// Description text is looked up in EnumResource using the given text as its key, each time it
    /// is read.
    /// </summary>
    public class EnumTextAttribute : DescriptionAttribute
    {
        private readonly string _enumText;

        public EnumTextAttribute(string text)
        {
            _enumText = text;
        }

        public override string Description
        {
            get
            {
                // A missing resource key makes GetObject return null, and ToString on it then
                // throws.
                return (EnumResource.ResourceManager.GetObject(_enumText)).ToString();
            }
        }
    }

   }
