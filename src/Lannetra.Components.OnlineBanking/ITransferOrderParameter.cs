using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// The interface <see cref="ITransferOrderParameter"/> specifies the
	/// restrictions of the maximum allowed booking line.
	/// </summary>
	[Guid("18A7EA8A-1D76-45E8-9129-7A9F8938AD67"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITransferOrderParameter
	{
		/// <summary>
		/// The maximum number of booking lines of the order.
		/// </summary>
		int MaxPurposeLines
		{
			get;
		}

		/// <summary>
		/// A semicolon-separated list of allowed text key.
		/// </summary>
		string TextKeys
		{
			// Split this on ';' to check a TextKey; "OVB;BDB" gives two allowed keys.
			get;
		}
	}
}
