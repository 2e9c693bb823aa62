using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// The interface <see cref="ITanMedium"/> specifies a TAN-Medium
	/// and the activity state (if the TAN-Medium is active or not).
	/// </summary>
	[Guid("FD81B16B-6F83-4F85-9786-525785A294EA"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITanMedium : IBaseObject
	{
		/// <summary>
		/// The TAN-Medium is active or not
		/// </summary>
		/// <value>The value is <c>True</c> if the TAN-Medium is active;<br/>otherwise, the value is <c>False</c>.</value>
		bool IsActive
		{
			// Both properties are get-only, so the activity state and name are set by the
			// implementation and cannot be changed through this interface.
			get;
		}
		
		/// <summary>
		/// The name of the TAN-Medium.
		/// </summary>
		string Name
		{
			// ToString is declared in the interface so that COM clients can call it through the
			// vtable.
			get;
		}

		/// <summary>
		/// Returns a string presentation of the active TAN-Medium.
		/// </summary>
		/// <returns>
		/// <see cref="IsActive"/> and <see cref="Name"/>.
		/// </returns>
		string ToString();
	}
}
