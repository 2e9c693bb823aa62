using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// The interface <see cref="ITransferAccount"/> specifies a transfer account of a foreign bank,
	/// which was contained in an MT942 message.
	/// </summary>
	[Guid("d4a12bd7-1024-4ae8-af80-5f5b018a3f26"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITransferAccount
	{
		/// <summary>
		/// Contains the name which were specified at the setup of the transfer account of the foreign bank for future bookings.
		/// </summary>
		string Name
		{
			// All four properties are get-only, so the account data taken from the MT942 message
			// cannot be changed through this interface.
			get;
		}

		/// <summary>
		/// Contains the account holder based on the transfer account of the foreign bank.
		/// </summary>
		string Payee
		{
			get;
		}

		/// <summary>
		/// Contains the IBAN of the transfer account of the foreign bank.
		/// </summary>
		string Iban
		{
			get;
		}

		/// <summary>
		/// Contains the BIC of the foreign bank.
		/// </summary>
		string Bic
		{
			get;
		}
	}
}
