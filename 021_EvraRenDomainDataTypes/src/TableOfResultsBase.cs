using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes
{
	/// <summary>
	/// Base type for storing and managing tables of results (ToR)
	/// </summary>
	/// <typeparam name="T">The type of data that must be stored in this ToR</typeparam>
	[DataContract(Name = "ToR")]
	public abstract class TableOfResultsBase<T>
	{
		/// <summary>
		/// Construct an empty ToR
		/// </summary>
		protected TableOfResultsBase()
		{
		}

		/// <summary>
		/// Copy constructor (shallow copy)
		/// </summary>
		/// <param name="src">Source from which to shallow copy</param>
		protected TableOfResultsBase(TableOfResultsBase<T> src)
		{
			// Goes through Add, so a source holding duplicate keys throws here; values themselves
			// are shared with the source, not cloned.
			foreach (var item in src._list)
				Add(item.Key, item.Value);
		}

		/// <summary>
		/// Get the default value to be returned when no value exists in the ToR
		/// </summary>
		protected abstract T Default { get; }

		/// <summary>
		/// Internal implementation of a specialized serializable LinkedList of the results.
		/// Adds the ability to serialize a LinkedList.
		/// </summary>
		[CollectionDataContract(Name = "LoR", ItemName = "I")]
		class ListOfResults : LinkedList<KeyValuePair<GraphDataValueType, T>>
		{
		}

		/// <summary>
		/// Only the list is serialized; the lock is rebuilt on deserialization because the
		/// serializer does not run field initializers or constructors.
		/// </summary>
		[DataMember(Name = "L")]
		private ListOfResults _list = new ListOfResults();

		/// <summary>
		/// Thread safety lock
		/// </summary>
		private object _lock = new object();

		/// <summary>
		/// Method to initialize non-serialized members, following the deserialization constructor standard design pattern.
		/// Use this method instead of implementing the entire deserialization constructor manually
		/// Recommended over the OnDeserialized(StreamingContext context) method
		/// </summary>
		[OnDeserializing]
		private void OnValuesDeserializing(StreamingContext context)
		{
			// Must run before any member is used, otherwise _lock would be null after
			// deserialization and every lock statement would throw.
			_lock = new object();
		}

		/// <summary>
		/// Add an item to the table
		/// </summary>
		/// <param name="key">A value type corresponding to the value being added</param>
		/// <param name="value">The value to be added</param>
		public void Add(GraphDataValueType key, T value)
		{
			lock (_lock)
			{
				// Linear scan keeps keys unique; lookups are O(n), which stays cheap only while
				// tables hold few value types.
				if (_list.Any(item => item.Key == key))
					throw new ArgumentException("An item with the specified key already exists!");

				_list.AddLast(new KeyValuePair<GraphDataValueType, T>(key, value));
			}
		}

		/// <summary>
		/// Remove an item from the table.
		/// If no value exists, does nothing.
		/// </summary>
		/// <param name="key">The value type to consider for removal</param>
		public void Remove(GraphDataValueType key)
		{
			lock (_lock)
			{
				// ToArray snapshots the matches first, since removing from the list while
				// enumerating it would invalidate the enumerator.
				_list.Where(x => x.Key == key).ToArray().ForEach(item => _list.Remove(item));
			}
		}

		/// <summary>
		/// Replace the existing value with a new one, keeping its position in the table.
		/// Throws an error if no value exists for the value type.
		/// </summary>
		/// <param name="key">The value type to consider for replacement</param>
		/// <param name="value">The value to replace the current one with</param>
		public void Replace(GraphDataValueType key, T value)
		{
			lock (_lock)
			{
				var items = _list.Where(x => x.Key == key).ToArray();
				if (items.Length == 0)	throw new ArgumentException("An item with the specified key does not exist!");
				// Find locates the first node whose pair equals the match, which is the same node
				// because keys are unique.
				var node = _list.Find(items[0]);
				// Inserting after and then removing the old node keeps the entry at the same
				// position in insertion order.
				_list.AddAfter(node, new KeyValuePair<GraphDataValueType, T>(key, value));
				_list.Remove(node);
			}
		}

		/// <summary>
		/// Get the value associated with a particular value type
		/// </summary>
		/// <param name="key">The value type to find in the table.</param>
		/// <returns>The corresponding value, or the default value if <paramref name="key"/> is not found</returns>
		public T Get(GraphDataValueType key)
		{
			lock (_lock)
			{
				var values = _list.Where(x => x.Key == key).ToArray();
				// A missing key yields Default, so callers cannot tell "absent" from a stored
				// value equal to Default.
				return values.Length == 0 ? Default : values[0].Value;
			}
		}

		/// <summary>
		/// Get all the value types in the ToR
		/// </summary>
		/// <returns>A simple array view of all the value types in the ToR.</returns>
		public GraphDataValueType[] GetValueTypes()
		{
			// Sorted by key, so this array lines up index for index with GetResults; the two are
			// separate locks, so a concurrent change between calls can break that pairing.
			lock (_lock)
				return _list.OrderBy(item => item.Key).Select(item => item.Key).ToArray();
		}

		/// <summary>
		/// Get all the results in the ToR
		/// </summary>
		/// <returns>A simple array view of all the results in the ToR.</returns>
		public T[] GetResults()
		{
			lock (_lock)
				return _list.OrderBy(item => item.Key).Select(item => item.Value).ToArray();
		}

		/// <summary>
		/// Remove all entries from the ToR
		/// </summary>
		public void Clear()
		{
			lock (_lock)
				_list.Clear();
		}
	}
}
