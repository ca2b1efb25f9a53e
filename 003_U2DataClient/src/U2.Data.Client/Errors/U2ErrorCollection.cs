using System;
using System.Collections;
using System.Collections.Generic;

namespace U2.Data.Client
{
	/// <summary>
	/// The errors and warnings of one call.
	/// </summary>
	[Serializable]
	public sealed class U2ErrorCollection : ICollection
	{
		private readonly List<U2Error> m_Items = new List<U2Error>();

		internal U2ErrorCollection()
		{
		}

		/// <summary>
		/// Gets the number of errors.
		/// </summary>
		public int Count
		{
			get
			{
				return m_Items.Count;
			}
		}

		/// <summary>
		/// Gets the error at the given index.
		/// </summary>
		public U2Error this[int i]
		{
			get
			{
				return m_Items[i];
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}

		internal void Add(U2Error error)
		{
			m_Items.Add(error);
		}

		internal void Clear()
		{
			m_Items.Clear();
		}

		/// <summary>
		/// Copies the errors to an array.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			((ICollection)m_Items).CopyTo(array, index);
		}

		/// <summary>
		/// Returns an enumerator over the errors.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}
	}
}
