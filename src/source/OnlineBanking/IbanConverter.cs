/*
 * Offers synchronous conversions between IBAN, BIC, bank code and account number on top of an
 * event-driven library converter. Each Retrieve method creates a fresh response and subscribes the
 * matching completion handler before queuing the request. It then runs the library's ConvertIBAN
 * on a separate thread and waits for it. Afterwards it unsubscribes and returns the response the
 * handler filled in. The four handlers all map library result codes to IbanConverterStatus the
 * same way.
 */
using DDBAC.IBAN.Konverter;
using System;
using System.Threading;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// Implementation class for class IbanConverter
	/// </summary>
	public class IbanConverter
	{
		/// <summary>
		/// The upper bound for one conversion wait: 30000 ms, that is 30 seconds.
		/// </summary>
		const uint MaxRunningTime_in_ms = 30000;

		readonly IBANConverter converter;
		/// <summary>
		/// The response of the call in progress. Each Retrieve call replaces it and the handlers
		/// fill it in, so it holds the results of the most recent call.
		/// </summary>
		IbanConverterResponse response;

		/// <summary>
		/// Initialisation for IbanConverter implementation class
		/// </summary>
		public IbanConverter()
		{
			converter = new IBANConverter();
		}

		/// <summary>
		/// Check IBAN
		/// </summary>
		/// <param name="iban">IBAN string</param>
		/// <returns>IbanConverterStatus</returns>
		public IbanConverterStatus CheckIban(string iban)
		{
			IbanConverterStatus retValue = IbanConverterStatus.IbanConverterStatus_Success;
			// A synchronous check with no thread or event; any library result other than success
			// is reported as InvalidIban.
			IBANConverter.IBANConverterResult result = converter.CheckIBAN(iban);
			if (result == IBANConverter.IBANConverterResult.IBANConverter_Success)
				retValue = IbanConverterStatus.IbanConverterStatus_Success;
			else
				retValue = IbanConverterStatus.IbanConverterStatus_InvalidIban;
			return retValue;
		}

		/// <summary>
		/// Determine bankcode and account number for given IBAN
		/// </summary>
		/// <param name="iban">IBAN string</param>
		/// <returns>IbanConverterResponse</returns>
		public IbanConverterResponse RetrieveAccountNumberAndBankCode(string iban)
		{
			response = new IbanConverterResponse();
			// Subscribing before the request is queued and unsubscribing after the wait keeps the
			// handler attached only while this call is pending.
			converter.AccountcodeFromIBANCompleted += converter_AccountcodeFromIBANCompleted;
			converter.RetrieveAccountNumberAndBankCode(iban);
			// Blocks the caller for up to 30 seconds.
			ConverterThread();
			converter.AccountcodeFromIBANCompleted -= converter_AccountcodeFromIBANCompleted;
			return response;
		}

		/// <summary>
		/// Determine BIC for given bankcode
		/// </summary>
		/// <param name="bankcode">Bankcode to get BIC for</param>
		/// <returns>IbanConverterResponse</returns>
		public IbanConverterResponse RetrieveBicForBankCode(string bankcode)
		{
			response = new IbanConverterResponse();
			converter.BICFromBankcodeCompleted += converter_BICFromBankcodeCompleted;
			converter.RetrieveBICForBankCode(bankcode);
			ConverterThread();
			converter.BICFromBankcodeCompleted -= converter_BICFromBankcodeCompleted;
			return response;
		}

		/// <summary>
		/// Determine BIC for given IBAN
		/// </summary>
		/// <param name="iban">IBAN to get BIC for</param>
		/// <returns>IbanConverterResponse</returns>
		public IbanConverterResponse RetrieveBicForIban(string iban)
		{
			response = new IbanConverterResponse();
			converter.BICFromIBANCompleted += converter_BICFromIBANCompleted;
			converter.RetrieveBICForIBAN(iban);
			ConverterThread();
			converter.BICFromIBANCompleted -= converter_BICFromIBANCompleted;
			return response;
		}

		/// <summary>
		/// Retrive IBAN and BIC for given bankcode and accountnumber.
		/// </summary>
		/// <param name="bankcode">Bankcode</param>
		/// <param name="accountnumber">Accountnumber</param>
		/// <param name="checkSumMethod">Check sum method</param>
		/// <returns>IbanConverterResponse</returns>
		public IbanConverterResponse RetrieveIbanAndBic(string bankcode, string accountnumber, string checkSumMethod)
		{
			response = new IbanConverterResponse();
			converter.IBANBICFromAccountcodeCompleted += converter_IBANBICFromAccountcodeCompleted;
			converter.RetrieveIbanAndBic(bankcode, accountnumber, checkSumMethod);
			ConverterThread();
			converter.IBANBICFromAccountcodeCompleted -= converter_IBANBICFromAccountcodeCompleted;
			return response;
		}

		void converter_AccountcodeFromIBANCompleted(object sender, AccountcodeFromIBANResultEventArgs e)
		{
			switch (e.Result)
			{
				// All four handlers use this mapping: BICUnknownError becomes Unspecified,
				// InvalidIBANError becomes InvalidIban, and every other library result, including
				// codes not named here, becomes Success.
				case IBANConverter.IBANConverterResult.IBANConverter_BICUnknownError:
					response.Status = IbanConverterStatus.IbanConverterStatus_Unspecified;
					break;
				case IBANConverter.IBANConverterResult.IBANConverter_InvalidIBANError:
					response.Status = IbanConverterStatus.IbanConverterStatus_InvalidIban;
					break;

				default:
					response.Status = IbanConverterStatus.IbanConverterStatus_Success;
					break;
			}

			// The fields are copied whatever status was mapped above.
			response.AccountNumber = e.AccountCode;
			response.BankCode = e.BankCode;
			response.Iban = e.Iban;
		}

		void converter_BICFromBankcodeCompleted(object sender, BICResultEventArgs e)
		{
			switch (e.Result)
			{
				case IBANConverter.IBANConverterResult.IBANConverter_BICUnknownError:
					response.Status = IbanConverterStatus.IbanConverterStatus_Unspecified;
					break;
				case IBANConverter.IBANConverterResult.IBANConverter_InvalidIBANError:
					response.Status = IbanConverterStatus.IbanConverterStatus_InvalidIban;
					break;

				default:
					response.Status = IbanConverterStatus.IbanConverterStatus_Success;
					break;
			}

			response.Bic = e.BIC;
		}

		void converter_BICFromIBANCompleted(object sender, BICResultEventArgs e)
		{
			switch (e.Result)
			{
				case IBANConverter.IBANConverterResult.IBANConverter_BICUnknownError:
					response.Status = IbanConverterStatus.IbanConverterStatus_Unspecified;
					break;
				case IBANConverter.IBANConverterResult.IBANConverter_InvalidIBANError:
					response.Status = IbanConverterStatus.IbanConverterStatus_InvalidIban;
					break;

				default:
					response.Status = IbanConverterStatus.IbanConverterStatus_Success;
					break;
			}
			// Fills both IBAN and BIC from the library event, not only the BIC.
			response.Iban = e.IBAN;
			response.Bic = e.BIC;
		}

		void converter_IBANBICFromAccountcodeCompleted(object sender, IBANBICResultEventArgs e)
		{
			switch (e.Result)
			{
				case IBANConverter.IBANConverterResult.IBANConverter_BICUnknownError:
					response.Status = IbanConverterStatus.IbanConverterStatus_Unspecified;
					break;
				case IBANConverter.IBANConverterResult.IBANConverter_InvalidIBANError:
					response.Status = IbanConverterStatus.IbanConverterStatus_InvalidIban;
					break;

				default:
					response.Status = IbanConverterStatus.IbanConverterStatus_Success;
					break;
			}
			response.Iban = e.Iban;
			response.Bic = e.Bic;
		}

		void ConverterThread()
		{
			// ConvertIBAN runs on a new thread so that Join can put a time limit on the wait.
			Thread conThread = new Thread(converter.ConvertIBAN);
			conThread.Start();
			// On timeout the status is forced to Unspecified and the method returns. Join does not
			// stop the worker thread, and the caller detaches the handler right after this
			// returns.
			if (!conThread.Join(TimeSpan.FromMilliseconds(MaxRunningTime_in_ms)))
				response.Status = IbanConverterStatus.IbanConverterStatus_Unspecified;
		}
	}
}
