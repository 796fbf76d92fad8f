// Stand-in for the FLIR (Point Grey) Spinnaker .NET SDK (camera devices, not served): the GenICam node types
// that the code reads and writes on a camera; nodes exist only on a connected camera, and none is connected here.
namespace SpinnakerNET.GenApi
{
    public interface INode
    {
        bool IsReadable { get; }
        bool IsWritable { get; }
    }

    public interface IFloat : INode
    {
        double Min { get; }
        double Max { get; }
        double Value { get; set; }
    }

    public interface IInteger : INode
    {
        long Increment { get; }
        long Value { get; set; }
    }

    public interface IBool : INode
    {
        bool Value { get; set; }
    }

    public interface IEnum : INode
    {
        string Value { get; set; }
        EnumEntry[] Entries { get; }
    }

    public abstract class EnumEntry
    {
        public abstract bool IsAvailable { get; }
        public abstract bool IsReadable { get; }
        public abstract string Symbolic { get; }

        public static explicit operator string(EnumEntry entry) => entry?.Symbolic;
    }

    public abstract class StringNode : INode
    {
        public abstract bool IsReadable { get; }
        public abstract bool IsWritable { get; }
        public abstract string Value { get; }

        public static implicit operator string(StringNode node) => node?.Value;
    }

    public interface INodeMap
    {
        T GetNode<T>(string name) where T : class, INode;
    }
}
