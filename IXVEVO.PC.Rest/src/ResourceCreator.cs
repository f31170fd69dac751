using System;
using System.Collections;
using System.Reflection;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// One [RelationName] property: creates the related resource and puts it into the property,
    /// either as its value or, for a list property, as one more item.
    /// </summary>
    public class ResourceCreator
    {
        private readonly Type _relatedType;
        private readonly PropertyInfo _property;

        public ResourceCreator(Type relatedType, PropertyInfo property)
        {
            _relatedType = relatedType;
            _property = property;
        }

        public IRestResource Create()
        {
            return (IRestResource)Activator.CreateInstance(_relatedType);
        }

        public void Assign(IRestResource owner, IRestResource related)
        {
            if (_property.PropertyType.IsInstanceOfType(related))
            {
                _property.SetValue(owner, related, null);
                return;
            }

            IList list = _property.GetValue(owner, null) as IList;
            if (list == null)
            {
                list = (IList)Activator.CreateInstance(_property.PropertyType);
                _property.SetValue(owner, list, null);
            }
            list.Add(related);
        }
    }
}
