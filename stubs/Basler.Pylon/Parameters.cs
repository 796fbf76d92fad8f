// Stand-in for Basler's pylon .NET SDK (camera devices, not served): parameter names and parameters of a
// camera that is not connected: a parameter cannot be set or read, and "OrDefault" reads give the default.
using System;

namespace Basler.Pylon
{
    public abstract class ParameterName
    {
        protected ParameterName(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    public class FloatName : ParameterName
    {
        public FloatName(string name) : base(name)
        {
        }
    }

    public class IntegerName : ParameterName
    {
        public IntegerName(string name) : base(name)
        {
        }
    }

    public class BooleanName : ParameterName
    {
        public BooleanName(string name) : base(name)
        {
        }
    }

    public class EnumName : ParameterName
    {
        public EnumName(string name) : base(name)
        {
        }
    }

    public enum IntegerValueCorrection
    {
        None,
        Nearest,
        Up,
        Down
    }

    public class ParameterCollection
    {
        /// <summary>
        /// Each indexer ignores the name and returns a new, unreadable parameter; pylon returns the
        /// camera's parameter of that name.
        /// </summary>
        public FloatParameter this[FloatName name] => new FloatParameter();

        public IntegerParameter this[IntegerName name] => new IntegerParameter();

        public BooleanParameter this[BooleanName name] => new BooleanParameter();

        public EnumParameter this[EnumName name] => new EnumParameter();
    }

    /// <summary>A parameter of a camera that is not connected.</summary>
    public abstract class Parameter
    {
        /// <summary>
        /// Always false here; pylon reports whether the camera currently lets the parameter be
        /// read.
        /// </summary>
        public bool IsReadable => false;

        protected static InvalidOperationException NotAvailable() => new InvalidOperationException("The parameter is not available: no camera is connected.");

        public double GetValuePercentOfRange() => throw NotAvailable();

        public bool TrySetValuePercentOfRange(double percent) => false;
    }

    public class FloatParameter : Parameter
    {
        public double GetMinimum() => throw NotAvailable();

        public double GetMaximum() => throw NotAvailable();

        public double GetValueOrDefault(double defaultValue) => defaultValue;

        public bool TrySetValue(double value) => false;
    }

    public class IntegerParameter : Parameter
    {
        public long GetValue() => throw NotAvailable();

        public long GetValueOrDefault(long defaultValue) => defaultValue;

        public bool TrySetValue(long value) => false;

        public bool TrySetValue(long value, IntegerValueCorrection correction) => false;

        public bool TrySetToMinimum() => false;
    }

    public class BooleanParameter : Parameter
    {
        public bool GetValue() => throw NotAvailable();

        public void SetValue(bool value) => throw NotAvailable();

        public bool TrySetValue(bool value) => false;
    }

    public class EnumParameter : Parameter
    {
        public bool CanSetValue(string value) => false;

        public void SetValue(string value) => throw NotAvailable();

        public bool TrySetValue(string value) => false;
    }
}
