using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// ************************************************************************
	/// <summary>
	/// Enum <see cref="TransactionType"/> 
	/// specifies different payment transaction types.<br/>
	/// </summary>
	/// ************************************************************************
	[Guid("1FB15CF1-1AAC-4BFA-A102-51C45E9151B1"), ComVisible(true)]
	public enum TransactionType
	{
		/// <summary>
		/// Single payment
		/// </summary>
		SinglePayment = 0,

		/// <summary>
		/// Multiple payment
		/// </summary>
		MultiplePayment = 1,

		/// <summary>
		/// Account transfer
		/// </summary>
		AccountTransferPayment = 2,

		/// <summary>
		/// SEPA Instant (Echtzeitüberweisung)
		/// </summary>
		InstantPayment = 3
	}
}
