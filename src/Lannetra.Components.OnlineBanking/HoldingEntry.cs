using System;
using DDBAC.Net.FinTS;
using DDBAC.Net.Swift;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// Eintrag <seealso cref="HoldingEntry"/>.
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None)]
	[ProgId("OnlineBanking.HoldingEntry")]
	[GuidAttribute("458359CF-C14E-4E1C-98D0-EC996779E15C")]
	public class HoldingEntry : BaseObject, IHoldingEntry
	{
		/// <summary>
		/// Accrued interest amount in the account currency.
		/// 
		/// 0.3
		/// </summary>
		public decimal AccruedInterestAmount
		{
			// The getter marshals this value to COM as CURRENCY, a 64-bit integer scaled by
			// 10,000. Only four decimal places survive, so 12.34567 reaches the client as about
			// 12.3457. Amounts outside roughly ±922 trillion cannot be represented.
			[return: MarshalAs(UnmanagedType.Currency)]
			get;
			// The setter is internal, so COM clients can only read this. It is filled inside this
			// assembly.
			internal set;
		}
		/// <summary>
		/// ISO 4217 Currency code for reporting accrued interest.
		/// 
		/// 0.3
		/// </summary>
		public string AccruedInterestCurrencyCode
		{
			get;
			internal set;
		}
		/// <summary>
		/// Days accrued until the value date.
		/// 
		/// 0.2
		/// </summary>
		public int AccruedInterestDays
		{
			get;
			internal set;
		}
		/// <summary>
		/// Date when the price was available.
		/// 
		/// 0.1
		/// </summary>
		public DateTime DateOfPrice
		{
			// When never assigned, this stays default(DateTime), which is DateTime.MinValue. COM
			// clients need to treat that as "no date".
			get;
			internal set;
		}
		/// <summary>
		/// Datailed information about the security.
		/// 
		/// 0.1
		/// </summary>
		public string DetailsNarrative
		{
			get;
			internal set;
		}
		/// <summary>
		/// Entry identification assigned by the transaction initiator.
		/// 
		/// 0.3
		/// </summary>
		public string EntryIdentification
		{
			get;
			internal set;
		}
		/// <summary>
		/// ISO 4217 Currency coode for the fist currency in evaluation of the the exchange rate.
		/// 
		/// 0.3
		/// </summary>
		public string ExchangeFirstCurrency
		{
			get;
			internal set;
		}
		/// <summary>
		/// Exchange rate between the first currency and the second currency.
		/// 
		/// 0.1
		/// </summary>
		public decimal ExchangeRate
		{
			get;
			internal set;
		}
		/// <summary>
		/// Exchange rate between first currency and the second currency accurated to 8 decimals.
		/// 
		/// 0.1
		/// </summary>
		public decimal ExchangeRateEx
		{
			// No MarshalAs is given here, so COM gets the default DECIMAL type. Moving this to
			// Currency would cut the eight-decimal rate to four places.
			get;
			internal set;
		}
		/// <summary>
		/// ISO 4217 Currency coode for the second currency in evaluation of the the exchange rate.
		/// 
		/// 0.3
		/// </summary>
		public string ExchangeSecondCurrency
		{
			get;
			internal set;
		}
		/// <summary>
		/// Identification of securities held in proprietary form.
		/// 
		/// 0.14
		/// </summary>
		public string IdentificationOfSecurities
		{
			get;
			internal set;
		}
		/// <summary>
		/// Intitial selling price per unit in the account currency.
		/// 
		/// 0.10
		/// </summary>
		public decimal InitialPricePerUnitAmount
		{
			get;
			internal set;
		}
		/// <summary>
		/// ISO 4217 Currency coode for price per unit.
		/// 
		/// 0.10
		/// </summary>
		public string InitialPricePerUnitCurrencyCode
		{
			get;
			internal set;
		}
		/// <summary>
		/// Interest rate applicable to fixed interest rate securities.
		/// 
		/// 0.2
		/// </summary>
		public decimal InterestRate
		{
			get;
			internal set;
		}
		/// <summary>
		/// ISO Code for the identification of securities.
		/// 
		/// 0.33
		/// </summary>
		public string ISIN
		{
			get;
			internal set;
		}
		/// <summary>
		/// WKN Code for the identification of securities.
		/// 0.33
		/// </summary>
		public string WKN
		{
			get;
			internal set;
		}
		/// <summary>
		/// Placoe where price is quoted or indictaed different from custodian.
		/// 0.2
		/// </summary>
		public string PlaceOfPrice
		{
			get;
			internal set;
		}
		/// <summary>
		/// Qualifier to idetify the place of safe keeping.
		/// 
		/// 0.27
		/// </summary>
		public string PlaceOfSafeKeeping
		{
			get;
			internal set;
		}
		/// <summary>
		/// Selling price per unit in the account currency.
		/// 
		/// 0.10
		/// </summary>
		public decimal PricePerUnitAmount
		{
			get;
			internal set;
		}
		/// <summary>
		/// ISO 4217 Currency coode for price per unit.
		/// 
		/// 0.10
		/// </summary>
		public string PricePerUnitCurrencyCode
		{
			get;
			internal set;
		}
		/// <summary>
		/// Qualifier for PricePerUnitAmount.
		/// </summary>
		public string PricePerUnitQualifier
		{
			get;
			internal set;
		}
		/// <summary>
		/// Gets or sets a value indicating whether [securities available].
		/// 
		/// 0.39
		/// </summary>
		/// <value><c>true</c> if [securities available]; otherwise, <c>false</c>.</value>
		public bool SecuritiesAvailable
		{
			get;
			internal set;
		}
		/// <summary>
		/// Gets or sets the securities available qualifier.
		/// 
		/// 0.17
		/// </summary>
		/// <value>The securities available qualifier.</value>
		public string SecuritiesAvailableQualifier
		{
			get;
			internal set;
		}
		/// <summary>
		/// Gets or sets the securities not available detail narrative.
		/// 
		/// 0.17
		/// </summary>
		/// <value>The securities not available detail narrative.</value>
		public string SecuritiesNotAvailableDetailsNarrative
		{
			get;
			internal set;
		}
		/// <summary>
		/// Gets or sets the securities not available until date.
		/// 
		/// 0.15
		/// </summary>
		/// <value>The securities not available until date.</value>
		public string SecuritiesNotAvailableUntilDate
		{
			// Unlike the DateTime properties, this is held as text, so no date parsing or checking
			// happens in this class.
			get;
			internal set;
		}
		/// <summary>
		/// Gets or sets the securities qualifier.
		/// 
		/// 0.20
		/// </summary>
		/// <value>The securities qualifier.</value>
		public string SecuritiesQualifier
		{
			get;
			internal set;
		}
		/// <summary>
		/// Gets or sets the securities quantity.
		/// 
		/// 0.13
		/// </summary>
		/// <value>The securities quantity.</value>
		public decimal SecuritiesQuantity
		{
			get;
			internal set;
		}
		/// <summary>
		/// Gets or sets the securities type.
		/// 
		/// 0.8
		/// </summary>
		/// <value>The securities type.</value>
		public string SecuritiesType
		{
			get;
			internal set;
		}
		/// <summary>
		/// Gets or sets the sender to receiver information.
		/// 
		/// 0.8
		/// </summary>
		/// <value>The sender to receiver information.</value>
		public string SenderToReceiverInformation
		{
			get;
			internal set;
		}
		/// <summary>
		/// Gets or sets the type of safe keeping.
		/// 
		/// 0.1
		/// </summary>
		/// <value>The type of safe keeping.</value>
		public string TypeOfSafeKeeping
		{
			get;
			internal set;
		}
		/// <summary>
		/// Total value of the securities held in the account currency.
		/// 
		/// 0.39
		/// </summary>
		public decimal ValueAmount
		{
			// Same CURRENCY marshaling as AccruedInterestAmount, with four decimal places and the
			// 64-bit scaled range.
			[return: MarshalAs(UnmanagedType.Currency)]
			get;
			internal set;
		}
		/// <summary>
		/// ISO 4217 Currency code for the value amount.
		/// 
		/// 0.3
		/// </summary>
		public string ValueCurrencyCode
		{
			get;
			internal set;
		}
		/// <summary>
		/// Date for which the values correspond to the securities balance.
		/// 
		/// 0.30
		/// </summary>
		public DateTime ValueDate
		{
			// Like DateOfPrice, this reads as DateTime.MinValue when it is not set.
			get;
			internal set;
		}
	}
}
