using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// The interface <see cref="ITanMedien"/> specifies TAN-Media and their activity state (active or not).
	/// </summary>
	[Guid("944A278A-C5BF-4D54-A097-BAA07508008C"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITanMedien
		: IBaseObjects
	{
		/// <summary>
		/// Number of list elements in the list is specified.
		/// </summary>
		int Count
		{
			// Count and GetTanMedium(int) are how COM clients walk the TAN media. Keep the member
			// order as is, because it defines the vtable layout.
			get;
		}

		/// <summary>
		/// Adds a TAN-Medium to the end of the list.
		/// </summary>
		/// <param name="parameter">TAN-Medium to be added to the list</param>
		void Add(TanMedium parameter);

		/// <summary>
		/// Returns the list value with the indicated index <paramref name="index"/>.
		/// </summary>
		/// <param name="index">index of the requested list value</param>
		/// <returns>List value at the indicated index <paramref name="index"/></returns>
		TanMedium GetTanMedium(int index);
	}
}
