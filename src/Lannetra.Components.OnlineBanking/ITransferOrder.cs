using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// The interface <see cref="ITransferOrder"/> specifies the structure of a
	/// credit transfer to a beneficiary account
	/// in the scope of the integrated Banking. The transfer account is not specified here;
	/// instead the transfer account is bound via the method <c>SetContext</c>.<br/>
	/// By means of this interface, you can create a <see cref="ITransferOrder"/>
	/// and provide to the created instance of the order with <c>SetContext</c> the transfer account.
	/// </summary>
	[Guid( "f5edbb30-a164-4906-820a-a142a1ae95f9" ), ComVisible( true ), InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
	public interface ITransferOrder : IOrder, IBaseObject
	{
		/// <summary>
		/// The account holder of the order.
		/// </summary>
		string Name
		{
			get;
			set;
		}

		/// <summary>
		/// The amount to transfer.
		/// </summary>
		decimal Amount
		{
			// CURRENCY is a 64-bit integer scaled by 10,000, so only four decimal places cross
			// COM; 12.34 travels as 123400.
			[ return: MarshalAs( UnmanagedType.Currency ) ]
			get;
			// The getter and setter are separate COM methods, so each one needs its own Currency
			// marshaling attribute.
			[ param: MarshalAs( UnmanagedType.Currency ) ]
			set;
		}

		/// <summary>
		/// The ISO currency code (ISO 4217) of the amount.
		/// </summary>
		string Currency
		{
			// A three-letter ISO 4217 code such as "EUR".
			get;
			set;
		}

		/// <summary>
		/// The booking text, which usually can contain 27 characters per line.<br/>
		/// </summary>
		string Purpose
		{
			// At 27 characters per line, two lines hold 54 characters.
			// ITransferOrderParameter.MaxPurposeLines gives the line limit.
			get;
			set;
		}

		/// <summary>
		/// The order was accepted by the bank or not.
		/// </summary>
		bool Accepted
		{
			// Get-only, because it reports the bank's answer.
			get;
		}

		// NEW ELEMENTS FOR PAIN.001
		/// <summary>
		/// The name of the first additional payer.
		/// </summary>
		string Name2
		{
			// These members come after the older ones in slot order. Add any further members only
			// at the end so that existing slots stay in place.
			get;
			set;
		}

		/// <summary>
		/// The account number may have a length between 8 and 10 characters.
		/// An 8 characters long account number must be supplemented by blank characters at the end.
		/// </summary>
		string AccountNumber
		{
			// An 8-digit number gets two trailing blanks to reach 10 characters, e.g. "12345678
			// ".
			get;
			set;
		}

		/// <summary>
		/// Optional account number of a bank customer within the bank.
		/// </summary>
		string SubAccountNumber
		{
			get;
			set;
		}

		/// <summary>
		/// The length of the bank code, which is 8.
		/// </summary>
		string BankCode
		{
			get;
			set;
		}

		/// <summary>
		/// The below definition can be used, but this is not a mandatory:<br/>
		/// 
		/// - "OVB" – transfer (credit transfer)<br/>
		/// - "BDB" – manual direct debit<br/>
		/// - "XXX" – individual orders<br/>
		/// - "XXZ" – orders for non-SEPA foreign exchange transactions
		/// </summary>
		string TextKey
		{
			get;
			set;
		}

		/// <summary>
		/// Extension of the text key.<br/>
		/// Allowed values are:<br/>
		/// 
		/// - "000" – normal (normal)<br/>
		/// - "050" – domestic urgent (urgent)<br/>
		/// - "051" – foreign urgent (urgent)<br/>
		/// - "052" – high-priority at Deutsche Bundesbank (expedite)<br/>
		/// - "747" – pay-out to the beneficiary:  "wenn Eingang BZ", "Wertstellung"<br/>
		/// 
		/// The usage of this text key extension (747) including the field «Wertstellung» or «when
		/// receipt BZ» is compulsory for the pay-out service on holidays and
		/// weekends.
		/// </summary>
		string TextKeyExtension
		{
			// Kept as a string so that leading zeros in codes such as "050" are preserved.
			get;
			set;
		}
	}
}
