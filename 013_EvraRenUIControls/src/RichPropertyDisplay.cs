using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Shows the public properties of <see cref="PropertyObject"/> by category, with the description of
    /// the selected one, and edits them in place on that object. An object that a property holds (a class
    /// without a converter of its own) expands to its own properties, down every level.
    /// </summary>
    public class RichPropertyDisplay : UserControl
    {
        private readonly PropertyGrid _propertyGrid;
        private object _propertyObject;

        public RichPropertyDisplay()
        {
            _propertyGrid = new PropertyGrid
            {
                Dock = DockStyle.Fill,
                HelpVisible = true,
                ToolbarVisible = false,
                PropertySort = PropertySort.Categorized
            };
            Controls.Add(_propertyGrid);
        }

        /// <summary>
        /// The object shown. Assigning the same object again shows its current values.
        /// </summary>
        public object PropertyObject
        {
            get { return _propertyObject; }
            set
            {
                _propertyObject = value;
                _propertyGrid.SelectedObject = value == null ? null : new ShownObject(value);
                _propertyGrid.Refresh();
            }
        }

        private static PropertyDescriptorCollection Shown(PropertyDescriptorCollection properties) =>
            new PropertyDescriptorCollection(properties.Cast<PropertyDescriptor>().Select(property => (PropertyDescriptor)new ShownProperty(property)).ToArray());

        /// <summary>
        /// The shown object as the grid sees it: its properties are shown through <see cref="ShownProperty"/>. It owns
        /// them itself, as Mono's grid writes the owner over the object it shows.
        /// </summary>
        private sealed class ShownObject : CustomTypeDescriptor
        {
            public readonly object Value;

            public ShownObject(object value) : base(TypeDescriptor.GetProvider(value).GetTypeDescriptor(value))
            {
                Value = value;
            }

            public override PropertyDescriptorCollection GetProperties() => GetProperties(null);

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) =>
                Shown(TypeDescriptor.GetProperties(Value, attributes));

            public override object GetPropertyOwner(PropertyDescriptor pd) => this;
        }

        /// <summary>
        /// A property of a shown object: a class value without a converter of its own (or with the plain expandable
        /// one) expands to its properties, shown the same way; a value that the setter refuses is reported with the
        /// setter's message (Mono's grid drops it without a word) and the property keeps its value.
        /// </summary>
        private sealed class ShownProperty : PropertyDescriptor
        {
            private readonly PropertyDescriptor _property;

            public ShownProperty(PropertyDescriptor property) : base(property)
            {
                _property = property;
            }

            public override TypeConverter Converter
            {
                get
                {
                    TypeConverter converter = _property.Converter;
                    bool expands = !PropertyType.IsValueType &&
                                   (converter.GetType() == typeof(TypeConverter) || converter.GetType() == typeof(ExpandableObjectConverter));
                    return expands ? new ExpandingConverter() : converter;
                }
            }

            public override Type ComponentType => _property.ComponentType;
            public override bool IsReadOnly => _property.IsReadOnly;
            public override Type PropertyType => _property.PropertyType;
            public override bool CanResetValue(object component) => _property.CanResetValue(Owner(component));
            public override object GetValue(object component) => _property.GetValue(Owner(component));
            public override void ResetValue(object component) => _property.ResetValue(Owner(component));
            public override bool ShouldSerializeValue(object component) => _property.ShouldSerializeValue(Owner(component));

            public override void SetValue(object component, object value)
            {
                try
                {
                    _property.SetValue(Owner(component), value);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            private static object Owner(object component) => component is ShownObject shown ? shown.Value : component;
        }

        /// <summary>
        /// Expands a value to its properties, shown through <see cref="ShownProperty"/>.
        /// </summary>
        private sealed class ExpandingConverter : ExpandableObjectConverter
        {
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) =>
                Shown(TypeDescriptor.GetProperties(value, attributes));
        }
    }
}
