using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// The interface <see cref="ISupportedTransactionTypes"/> provides the list of supported transaction types.<br/>
	/// </summary>
	[Guid("4700b256-2af0-4c3f-89b2-0c16d1d7db58"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ISupportedTransactionTypes
	{
		/// <summary>
		/// Number of list elements in the list is specified.
		/// </summary>
		int Count
		{
			// Count and GetType(int) give COM clients index access to the list. This interface is
			// IUnknown-only, so member order fixes the vtable slots: reordering or inserting
			// members breaks clients already built against it.
			get;
		}

		/// <summary>
		/// Cleans the list of supported transaction types.
		/// </summary>
		void Clear();

		/// <summary>
		/// Adds a supported transaction type to the end of the list.
		/// </summary>
		/// <param name="type">the new list element</param>
		void Add(string type);

		/// <summary>
		/// Determines, whether a passed transaction type is supported,
		/// or rather is contained in the list of supported transaction types.
		/// </summary>
		/// <param name="type">Transaction type to be checked</param>
		/// <returns>
		/// <c>True</c> if the transaction type is supported;<br/>
		/// otherwise <c>False</c>
		/// </returns>
		bool Exist(string type);

		/// <summary>
		/// Returns the list value with the indicated index <paramref name="index"/>.
		/// </summary>
		/// <param name="index">index of the requested list value</param>
		/// <returns>List value at the indicated index <paramref name="index"/></returns>
		string GetType(int index);
	}
}
