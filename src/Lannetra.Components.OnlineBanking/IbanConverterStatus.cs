using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// Transmission of the most important return values of the IBAN converter.
	/// </summary>
	[Guid("3ACB184E-7061-44E1-8CD7-C0F85AED23CF"), ComVisible(true)]
	public enum IbanConverterStatus
	{
		/// <summary>
		/// Successful
		/// </summary>
		OK = 0x00, // 0
		/// <summary>
		/// Account number has been changed.
		/// </summary>
		ACCOUNT_NUMBER_REPLACED = 0x01, // 1
		/// <summary>
		/// Invalid bank code.
		/// </summary>
		INVALID_BANK_CODE = 0x0A, // 10
		/// <summary>
		/// Invalid account number.
		/// </summary>
		INVALID_ACCOUNT_NUMBER = 0x0B, // 11
		/// <summary>
		/// Excluded account number.
		/// </summary>
		EXCLUDED_ACCOUNT_NUMBER = 0x0C, // 12
		/// <summary>
		/// Bank code has been changed.
		/// </summary>
		BANK_CODE_REPLACED = 0x0D, // 13
		/// <summary>
		/// Bank code is marked for deletion.
		/// </summary>
		BANK_CODE_MARKED_FOR_DELETION = 0x0E, // 14
		/// <summary>
		/// Bank code is continued by another bank code.
		/// </summary>
		BANK_CODE_FOLLOW_UP_EXISTS = 0x0F, // 15
		/// <summary>
		/// Defective IBAN (the IBAN is too short).
		/// </summary>
		MAL_FORMED_IBAN = 0x14, // 20
		/// <summary>
		/// Invalid IBAN.
		/// </summary>
		INVALID_IBAN = 0x15, // 21
		/// <summary>
		/// Invalid BIC.
		/// </summary>
		INVALID_BIC = 0x16, // 22
		/// <summary>
		/// No BIC was determined.
		/// </summary>
		NO_BIC_FOUND = 0x17, // 23
		/// <summary>
		/// Account number is missing for determination of BIC.
		/// </summary>
		MISSING_ACCOUNT_NUMBER_FOR_BIC = 0x18, // 24
		/// <summary>
		/// Checksum was not checked.
		/// </summary>
		CHECKSUM_NOT_CHECKED = 0x1E, // 30
		/// <summary>
		/// Account number is not plausible at a bank.
		/// </summary>
		INVALID_ACCOUNT_FOR_BANK = 0x28, // 40
		/// <summary>
		/// IBAN could not be calculated.
		/// </summary>
		IBAN_CALCULATION_FAILED = 0x32, // 50
		/// <summary>
		/// IBAN was calculated with the best guess method.
		/// </summary>
		IBAN_WITH_BEST_GUESS_CALCULATION = 0x33, // 51
		/// <summary>
		/// IBAN was calculated with the standard method.
		/// </summary>
		IBAN_WITH_STANDARD_CALCULATION = 0x34, // 52
		/// <summary>
		/// Technical problem.
		/// </summary>
		TECHNICAL_ERROR = 0x63, //99
	}
}
