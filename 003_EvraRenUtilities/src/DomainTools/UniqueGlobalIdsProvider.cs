using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace EvraRen.Utilities.DomainTools
{
    /// <summary>
    /// Provides unique ids for different subsystems through the domain.
    /// </summary>
    public sealed class UniqueIdService
    {
        private static UniqueIdService _instance;

        /// <summary>
        /// Provides unique IDs for project stuff.
        /// </summary>
        public UniqueIdProvider<ProjectUniqueIdType> ProjectIdProvider { get; }
        /// <summary>
        /// Provides unique IDs for system components.
        /// </summary>
        public UniqueIdProvider<SystemUniqueIdType> SystemIdProvider { get; }

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static UniqueIdService Instance
        {
            // Synchronized on a static getter locks the type object, which makes lazy creation
            // atomic.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _instance ?? (_instance = new UniqueIdService()); }
        }

        private UniqueIdService()
        {
            ProjectIdProvider = new UniqueIdProvider<ProjectUniqueIdType>();
            SystemIdProvider = new UniqueIdProvider<SystemUniqueIdType>();
        }
    }

    /// <summary>
    /// Provides unique IDs for different types given as generic type parameter <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">Type of the enumerated attribute - globals identification number of the sensors and fixtures for example.</typeparam>
    public class UniqueIdProvider<T> where T : struct, IConvertible
    {
        /// <summary>
        /// Maps each id type <typeparamref name="T"/> to the last id issued for it.
        /// </summary>
        private Dictionary<T, int> _uniqueIdTypeCounter = new Dictionary<T, int>();

        /// <summary>
        /// Guards GetId only; the Set, Reset and Get methods of the counter run without this lock.
        /// </summary>
        private readonly object _spinLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="UniqueIdProvider{T}"/> class and checks
        /// whether the <typeparamref name="T"/> is of enumerated type.
        /// </summary>
        /// <exception cref="ArgumentException">Throwns when <typeparamref name="T"/> is not of enumerated type.</exception>
        public UniqueIdProvider()
        {
            // The constraints cannot require an enum, so this is checked at run time.
            if (typeof(T).IsEnum == false)
            {
                throw new ArgumentException("T must be an enumerated type");
            }
        }

        /// <summary>
        /// Sets a series of unique ids.
        /// </summary>
        /// <param name="uniqueIdTypeCounter">A series of unique ids.</param>
        public void SetUniqueIdTypeCounter(Dictionary<T, int> uniqueIdTypeCounter)
        {
            // The caller's dictionary is stored as given, so later changes by the caller affect
            // issued ids.
            _uniqueIdTypeCounter = uniqueIdTypeCounter;
        }

        /// <summary>
        /// Resets unique ids of the <typeparamref name="T"/> type.
        /// </summary>
        /// <param name="uniqueIdType">The unique id to be reseted.</param>
        public void ResetUniqueIdTypeCounter(T uniqueIdType)
        {
            _uniqueIdTypeCounter.Remove(uniqueIdType);
        }

        /// <summary>
        /// Resets all unique ids of the <typeparamref name="T"/> type.
        /// </summary>
        public void ResetUniqueIdTypeCounter()
        {
            _uniqueIdTypeCounter.Clear();
        }

        /// <summary>
        /// Gets a collection of unique ids.
        /// </summary>
        /// <returns>The collection of unique ids.</returns>
        /// <remarks>Required for project saving.</remarks>
        public Dictionary<T, int> GetUniqueIdTypeCounter()
        {
            // Returns a copy so that saving cannot change the live counters.
            return new Dictionary<T, int>(_uniqueIdTypeCounter);
        }

        /// <summary>
        /// Gets the unique id for <paramref name="type"/> of type <typeparamref name="T"/>.
        /// </summary>
        /// <param name="type">The type of the id.</param>
        /// <returns>The unique id of type <paramref name="type"/>.</returns>
        public int GetId(T type)
        {
            // The zero member is never counted and always gives id 0, so issued ids start at 1.
            if (Convert.ToInt64(type) == 0)
            {
                return 0;
            }
            lock (_spinLock)
            {
                if (!_uniqueIdTypeCounter.ContainsKey(type))
                {
                    _uniqueIdTypeCounter.Add(type, 0);
                }

                // Pre-increment returns the new count; the first id for a type is 1. It throws
                // OverflowException only in a checked context; otherwise it wraps after
                // int.MaxValue.
                return ++_uniqueIdTypeCounter[type];
            }
        }
    }

    /// <summary>
    /// Provides serialization variant of the Dictionary for the unique ids from the <see cref="SystemUniqueIdType"/>.
    /// </summary>
    public class SerializableDictionary :
    Dictionary<SystemUniqueIdType, int>, IXmlSerializable
    {
        private const string XmlKeyAttribute = "Key";
        private const string XmlValueAttribute = "Value";
        private const string XmlPairElement = "Pair";

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableDictionary"/> class.
        /// </summary>
        public SerializableDictionary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableDictionary"/> class.
        /// </summary>
        /// <param name="dictionary">The dictionary to initialize from.</param>
        public SerializableDictionary(Dictionary<SystemUniqueIdType, int> dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// Gets schema.
        /// </summary>
        /// <returns>Returns null.</returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// Reads the dictionary from reader.
        /// </summary>
        /// <param name="reader">XML reader.</param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // <Dict/> has no child nodes, so the element is consumed and nothing more is read.
            if (reader.IsEmptyElement == true)
            {
                reader.Read();
                return;
            }
            var keyConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(SystemUniqueIdType));
            if (keyConverter == null)
            {
                throw new InvalidOperationException();
            }
            // Reads until the closing element at the depth of the opening element, whatever its
            // name. The closing tag is consumed after the loop.
            int depth = reader.Depth;
            while (reader.Read() &&
                   !(reader.NodeType == System.Xml.XmlNodeType.EndElement &&
                     reader.Depth == depth))
            {
                // Only nodes carrying a Key attribute are used; other nodes and whitespace are
                // skipped.
                string keyStr = reader[XmlKeyAttribute];
                if (keyStr != null)
                {
                    // Unknown names make the converter throw FormatException; the string.Empty
                    // fallback would fail the cast below.
                    var keyValue = (keyConverter.ConvertFromString(keyStr) ?? string.Empty);

                    int valueInt;
                    // A missing or non-numeric value is stored as 0 instead of failing the load.
                    if (int.TryParse(reader[XmlValueAttribute], out valueInt) == false)
                    {
                        valueInt = 0;
                    }
                    // The indexer overwrites, so a duplicate key keeps the last value read.
                    this[(SystemUniqueIdType)keyValue] = valueInt;
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes a dictionary to XML. 
        /// </summary>
        /// <param name="writer">XMLwriter.</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Only Pair elements are written; the enclosing element is written by the serializer.
            foreach (var keyValuePair in Keys)
            {
                writer.WriteStartElement(XmlPairElement);
                // The member name is written, which the converter parses back on read; renaming an
                // enum member breaks older files.
                writer.WriteAttributeString(XmlKeyAttribute, keyValuePair.ToString());
                writer.WriteAttributeString(XmlValueAttribute, this[keyValuePair].ToString());
                writer.WriteEndElement();
            }
        }
    }
}
