using System;
using System.Collections;
using System.ComponentModel;

namespace EvraRen.Domain.DataTypes
{
    /// <summary>
    /// Expands a struct (a point, a size) in a property grid. A struct is copied when read, so an
    /// edited member makes a new value from all the members shown.
    /// </summary>
    public class StructExpandableObjectConverter : ExpandableObjectConverter
    {
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) => true;

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            object value = Activator.CreateInstance(context.PropertyDescriptor.PropertyType);
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value))
            {
                if (!property.IsReadOnly && propertyValues.Contains(property.Name))
                    property.SetValue(value, propertyValues[property.Name]);
            }
            return value;
        }
    }
}
