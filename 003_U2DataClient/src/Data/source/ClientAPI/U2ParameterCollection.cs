using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace U2.Data.Client
{
	/// <summary>
	/// The parameters of a U2Command, in marker order.
	/// </summary>
	public sealed class U2ParameterCollection : DbParameterCollection, IDisposable
	{
		private readonly List<U2Parameter> m_Items = new List<U2Parameter>();
		internal bool _bDataAtExecParams;

		/// <summary>Gets or sets whether the parameters bound last time can be bound again as they are.</summary>
		internal bool BindingIsValid { get; set; }

		/// <summary>Gets the parameter at an index.</summary>
		public new U2Parameter this[int pIndex]
		{
			get { return m_Items[pIndex]; }
			set { m_Items[pIndex] = value; }
		}

		/// <summary>Gets the parameter with a name.</summary>
		public new U2Parameter this[string pParameterName]
		{
			get { return m_Items[IndexOf(pParameterName)]; }
			set { m_Items[IndexOf(pParameterName)] = value; }
		}

		/// <summary>Gets the number of parameters.</summary>
		public override int Count
		{
			get { return m_Items.Count; }
		}

		/// <summary>Gets the object that synchronizes access.</summary>
		public override object SyncRoot
		{
			get { return ((ICollection)m_Items).SyncRoot; }
		}

		/// <summary>Adds a parameter and returns it.</summary>
		public U2Parameter Add(U2Parameter pParameter)
		{
			BindingIsValid = false;
			m_Items.Add(pParameter);
			return pParameter;
		}

		/// <summary>Adds a parameter with a name and a type.</summary>
		public U2Parameter Add(string pParameterName, U2Type pU2Type)
		{
			return Add(new U2Parameter(pParameterName, pU2Type));
		}

		/// <summary>Adds a parameter with a name, a type and a size.</summary>
		public U2Parameter Add(string pParameterName, U2Type pU2Type, int pSize)
		{
			return Add(new U2Parameter(pParameterName, pU2Type, pSize));
		}

		/// <summary>Adds a parameter with a name and a value.</summary>
		public U2Parameter Add(string pParameterName, object pValue)
		{
			return Add(new U2Parameter(pParameterName, pValue));
		}

		/// <summary>Adds a parameter (a U2Parameter) and returns its index.</summary>
		public override int Add(object pValue)
		{
			Add((U2Parameter)pValue);
			return m_Items.Count - 1;
		}

		/// <summary>Adds the parameters of an array.</summary>
		public override void AddRange(Array pValues)
		{
			foreach (object lValue in pValues)
			{
				Add(lValue);
			}
		}

		/// <summary>Removes every parameter.</summary>
		public override void Clear()
		{
			BindingIsValid = false;
			m_Items.Clear();
		}

		/// <summary>Returns whether a parameter is held.</summary>
		public override bool Contains(object pValue)
		{
			return m_Items.Contains(pValue as U2Parameter);
		}

		/// <summary>Returns whether a parameter with a name is held.</summary>
		public override bool Contains(string pValue)
		{
			return IndexOf(pValue) >= 0;
		}

		/// <summary>Copies the parameters to an array.</summary>
		public override void CopyTo(Array pArray, int pIndex)
		{
			((ICollection)m_Items).CopyTo(pArray, pIndex);
		}

		/// <summary>Returns an enumerator of the parameters.</summary>
		public override IEnumerator GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}

		/// <summary>Returns the index of a parameter, or -1.</summary>
		public override int IndexOf(object pValue)
		{
			return m_Items.IndexOf(pValue as U2Parameter);
		}

		/// <summary>Returns the index of the parameter with a name (ignoring case), or -1.</summary>
		public override int IndexOf(string pParameterName)
		{
			return m_Items.FindIndex(p => string.Equals(p.ParameterName, pParameterName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>Inserts a parameter at an index.</summary>
		public override void Insert(int pIndex, object pValue)
		{
			BindingIsValid = false;
			m_Items.Insert(pIndex, (U2Parameter)pValue);
		}

		/// <summary>Removes a parameter.</summary>
		public override void Remove(object pValue)
		{
			BindingIsValid = false;
			m_Items.Remove(pValue as U2Parameter);
		}

		/// <summary>Removes the parameter at an index.</summary>
		public override void RemoveAt(int pIndex)
		{
			BindingIsValid = false;
			m_Items.RemoveAt(pIndex);
		}

		/// <summary>Removes the parameter with a name.</summary>
		public override void RemoveAt(string pParameterName)
		{
			RemoveAt(IndexOf(pParameterName));
		}

		/// <summary>Releases the parameters.</summary>
		public void Dispose()
		{
			m_Items.Clear();
		}

		/// <summary>Returns the parameter at an index.</summary>
		protected override DbParameter GetParameter(int pIndex)
		{
			return m_Items[pIndex];
		}

		/// <summary>Returns the parameter with a name.</summary>
		protected override DbParameter GetParameter(string pParameterName)
		{
			return this[pParameterName];
		}

		/// <summary>Sets the parameter at an index.</summary>
		protected override void SetParameter(int pIndex, DbParameter pValue)
		{
			m_Items[pIndex] = (U2Parameter)pValue;
		}

		/// <summary>Sets the parameter with a name.</summary>
		protected override void SetParameter(string pParameterName, DbParameter pValue)
		{
			this[pParameterName] = (U2Parameter)pValue;
		}

		/// <summary>Returns the binding information of the parameters, in order (columns numbered from 1).</summary>
		internal U2ParamInfo[] GetParamInfoList()
		{
			U2ParamInfo[] lInfo = new U2ParamInfo[Count];
			for (int i = 0; i < lInfo.Length; i++)
			{
				lInfo[i].iDirection = (byte)m_Items[i].Direction;
				lInfo[i].iSize = m_Items[i].Size;
				lInfo[i].iPrecision = m_Items[i].Precision;
				lInfo[i].iScale = m_Items[i].Scale;
				lInfo[i].iCol = i + 1;
			}
			return lInfo;
		}
	}
}
