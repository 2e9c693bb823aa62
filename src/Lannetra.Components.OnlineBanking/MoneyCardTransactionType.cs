using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// ************************************************************************
	/// <summary>
	/// Enum <see cref="MoneyCardTransactionType"/> specifies different Chip-card transaction types.<br/>
	/// </summary>
	/// ************************************************************************
	[Guid("FFB20C12-5AFF-4777-8B1F-4CF834DC6339"), ComVisible(true)]
	public enum MoneyCardTransactionType
	{
		/// <summary>
		/// Chip-Card payment (GeldKarte).
		/// </summary>
		Payment = 0,

		/// <summary>
		/// Chip-Card reversal.
		/// </summary>
		Reversal = 1,

		/// <summary>
		/// Chip-Card LoadPurse (Chip-Karte laden).
		/// </summary>
		LoadPurse = 2,

		/// <summary>
		/// Chip-Card UnloadPurse (Chip-Karte stornieren).
		/// </summary>
		UnloadPurse = 3,
	}
}
