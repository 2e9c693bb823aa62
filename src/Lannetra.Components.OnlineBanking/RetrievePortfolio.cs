using System;
using System.Collections.Generic;
using DDBAC.Net;
using DDBAC.Net.FinTS;
using DDBAC.Net.Swift;
using System.Runtime.InteropServices;
using System.Threading;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// Die Portfolioabholung ermöglicht dem Kunden, eine Übersicht über den aktuellen Depotbestand 
	/// aller oder ausgewählter Konten/Depots abzurufen.
	/// HKWPD
	///
	/// DKFAF
	/// 
	/// Portfolioabholung
	///Diese Funktion ermöglicht eine Übersicht über den aktuellen Depotbestand des Kunden. 
	///
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None)]
	[ProgId("OnlineBanking.RetrievePortfolio")]
	[GuidAttribute("794FD7B6-3B6A-4FD5-8354-E506A070073F")]
	public class RetrievePortfolio : ExecuteOrder, IRetrievePortfolio
	{
		/// <summary>
		/// Der Holding-Eintrag (Bestand, Position, Wert).
		/// </summary>
		HoldingEntries _holdingEntries = new HoldingEntries();
		/// <summary>
		/// Ergebnissatz, der das Ergebnis des Abrufs des Portfolios enthält.
		/// </summary>
		BACTransactionBase order;
		/// <summary>
		/// The batch job for the DKFAF retrieval.
		/// </summary>
		BACBatchJob batchJob;
		/// <summary>
		/// Whether the batch job completed successfully.
		/// </summary>
		bool Completed;
		/// <summary>
		/// Final value amount in the currency specified in 0.6 final value currency code.
		/// 0.39
		/// </summary>
		public decimal FinalValueAmount
		{
			// HKWPD takes this value from the bank or sums it from the entries. DKFAF takes it
			// from the fund accounts.
			get;
			internal set;
		}
		/// <summary>
		/// ISO 4217 Currency code for 0.4 final value amount
		/// 0.3
		/// </summary>
		public string FinalValueCurrencyCode
		{
			get;
			internal set;
		}
		/// <summary>
		/// Number page.
		/// 
		/// 0.12
		/// </summary>
		public string PageNumber
		{
			get;
			internal set;
		}
		/// <summary>
		/// Reference number of the corresponding statement of transactions
		/// </summary>
		public string RelatedReference
		{
			get;
			internal set;
		}
		/// <summary>
		/// Safe keeping account number.
		/// 
		/// 0.35
		/// </summary>
		public string SafekeepingAccount
		{
			get;
			internal set;
		}
		/// <summary>
		/// Date of portfolio evaluation.
		/// 0.10
		/// </summary>
		public DateTime StatementPeriod
		{
			get;
			internal set;
		}
		/// <summary>
		/// Transaction reference number of the statement of holding.
		/// 
		/// 0.16
		/// </summary>
		public string TransactionReferenceNumber
		{
			get;
			internal set;
		}
		/// <summary>
		/// Is the order supported by the Account.
		/// </summary>
		/// <param name="account">The account.</param>
		/// <returns><c>true</c> if the account supports the order; <c>false</c> if not.</returns>
		public bool IsSupported(Account account)
		{
			// True when the account lists either HKWPD or DKFAF.
			return this.SupportsHKWPD(account) || this.SupportsDKFAF(account);
		}
		/// <summary>
		/// Supportses the HKWPD.
		/// </summary>
		/// <param name="account">The account.</param>
		/// <returns>
		/// 	<c>true</c> if [supports HKWPD] [the specified account]; otherwise, <c>false</c>.
		/// </returns>
		public bool SupportsHKWPD(Account account)
		{
			return account.SupportedTypes.Exist("HKWPD");
		}
		/// <summary>
		/// Supportses the DKFAF.
		/// </summary>
		/// <param name="account">The account.</param>
		/// <returns>
		/// 	<c>true</c> if [supports DKFAF] [the specified account]; otherwise, <c>false</c>.
		/// </returns>
		public bool SupportsDKFAF(Account account)
		{
			return account.SupportedTypes.Exist("DKFAF");
		}
		/// <summary>
		/// Gets the holding entries.
		/// </summary>
		/// <value>The holding entries.</value>
		public HoldingEntries HoldingEntries
		{
			get
			{
				return _holdingEntries;
			}
		}
		/// <summary>
		/// Retrieve the PAG order.
		/// </summary>
		/// <returns><c>true</c> if the Execute of the orders succeeds; <c>false</c> if it fails.</returns>
		public virtual bool Retrieve(nint parentWindow)
		{
			bool retValue = false;
			// Both paths append, so the entries are cleared before either runs.
			HoldingEntries.Clear();
			// HKWPD wins over DKFAF when both are listed. DKFAF ignores parentWindow.
			if (SupportsHKWPD(Account))
			{
				retValue = this.ExecuteHKWPD(parentWindow);
			}
			else if (SupportsDKFAF(Account))
			{
				retValue = this.ExecuteDKFAF();
			}
			return retValue;
		}
		/// <summary>
		/// Execute ths HKWPD.
		/// </summary>
		/// <param name="parentWindow">The parent window.</param>
		/// <returns></returns>
		private bool ExecuteHKWPD(nint parentWindow)
		{
			bool retValue = false;
			BACTransactionBase order = this.GetOrder();
			if (order != null)
			{
				retValue = this.Execute(parentWindow, order);
			}
			if (retValue)
				retValue = this.EvaluateHKWPDResult();
			return retValue;
		}
		/// <summary>
		/// Gets the order.
		/// </summary>
		/// <returns>THe order to be executed.</returns>	
		private BACTransactionBase GetOrder()
		{
			// The order is kept in the field because EvaluateHKWPDResult reads it from there, not
			// from a parameter.
			order = null;
			if (SupportsHKWPD(Account))
			{
				PortfList newOrder = new PortfList(this.Account.BacAccount);
				newOrder.InsertOrderingAccount(this.Account.BacAccount);
				order = newOrder;
				return newOrder;
			}
			return null;
		}
		/// <summary>
		/// Evaluates the result.
		/// </summary>
		/// <returns></returns>
		private bool EvaluateHKWPDResult()
		{
			bool retValue = false;
			PortfList parent = (PortfList)order;
			if (parent.getResponse != null)
			{
				BACSwiftStatementOfHoldings portfSecuritiesList = parent.getResponse.PortfSecurities_List;
				if (portfSecuritiesList != null)
				{
					FinalValueAmount = portfSecuritiesList.FinalValueAmount;
					// A reported total of zero triggers summing the entries' ValueAmount instead.
					// Entries of 100 and 250.5 give 350.5, with no currency conversion.
					bool autoSum = decimal.Zero == this.FinalValueAmount;
					FinalValueCurrencyCode = portfSecuritiesList.FinalValueCurrencyCode;
					PageNumber = portfSecuritiesList.PageNumber;
					RelatedReference = portfSecuritiesList.RelatedReference;
					SafekeepingAccount = portfSecuritiesList.SafekeepingAccount;
					StatementPeriod = portfSecuritiesList.StatementPeriod;
					TransactionReferenceNumber = portfSecuritiesList.TransactionReferenceNumber;
					foreach (BACSwiftStatementOfHoldingsEntry spE in portfSecuritiesList.StatementOfHoldingsEntries)
					{
						HoldingEntry e = new HoldingEntry();
						HoldingEntries.Add(e);
						Assign(e, spE);
						if (autoSum) FinalValueAmount += spE.ValueAmount;
					}
				}
				// True whenever the bank answered, even if there is no holdings list and no
				// entries were added.
				retValue = true;
			}
			return retValue;
		}
		/// <summary>
		/// Execute ths DKFAF.
		/// </summary>
		/// <returns></returns>
		private bool ExecuteDKFAF()
		{
			bool retValue = false;
            Completed = false;
			if (SupportsDKFAF(Account))
			{
                BACBatchOptions options = (BACBatchOptions)8;
                batchJob = BACBatchJob.Create(Connection.Contact.BacContact, options);
                // use the same ticket as the Rechnung uses.
				batchJob.Ticket = BACBanking.Ticket;
				// remove all but current account from job
                foreach (BACBatchAccount batchAccount in batchJob.Accounts.ToArray())
				{
					// The loop runs over a ToArray copy, so removing accounts does not disturb
					// enumeration. The object casts compare references, so only the very instance
					// of this account stays in the job.
					if ((object)batchAccount.Account != (object)this.Account.BacAccount)
						batchJob.Accounts.Remove(batchAccount);
				}
				// Execute
				ManualResetEvent[] events = new ManualResetEvent[1];
				events[0] = new ManualResetEvent(false);
				// The job runs on a pool thread while this thread blocks in WaitAll. Completed is
				// only read after the worker has signalled, so the call stays synchronous.
				ThreadPool.QueueUserWorkItem(new WaitCallback(ExcuteBatchJob), events);
				{
					WaitHandle.WaitAll(events);
					retValue = this.Completed;
				}
				// Disposed only after the wait, once the worker has called Set.
				events[0].Dispose();
			}
			return retValue;
		}
		/// <summary>
		/// Executes the batch job.
		/// </summary>
		/// <param name="stateInfo">The state info.</param>
		private void ExcuteBatchJob(object stateInfo)
		{
			// Both the success and the failure path must call Set; otherwise ExecuteDKFAF waits
			// forever.
			ManualResetEvent[] events = (ManualResetEvent[])stateInfo;
			try
			{
				// TransactionCompletedInThread runs for each transaction during Execute. It fills
				// HoldingEntries on this pool thread.
				BACMessage message = batchJob.Execute(Connection.SecurityMedium, TransactionCompletedInThread);
				// A failed message becomes an exception, so its text is stored by the catch and
				// Completed stays false.
				if (!message.EvaluationResult.Success()) throw new System.Exception(message.EvaluationResult.GetCustomerErrorText());
				Completed = true;
				events[0].Set();
			}
			catch (System.Exception ex)
			{
				StoreError(ex.Message);
				events[0].Set();
			}
		}
		/// <summary>
		/// Transactions the completed in thread.
		/// </summary>
		/// <param name="batchTransaction">The batch transaction.</param>
		private void TransactionCompletedInThread(BACBatchTransaction batchTransaction)
		{
			// An error severity stores every error and warning text and skips evaluating this
			// transaction.
			if ((batchTransaction.StatusSegment != null) && (batchTransaction.StatusSegment.GetMaxStatusSeverity() == BACMessageStatus.Error))
			{
				foreach (BACStatusSegmentCode sc in batchTransaction.StatusSegment.StatusSegmentCodes)
				{
					if (sc.Severity == BACMessageStatus.Error || sc.Severity == BACMessageStatus.Warning)
						StoreError(sc.Text);
				}
				return;
			}
			// A skipped transaction records a note and adds no entries.
			if (batchTransaction.Skipped)
			{
				StoreResult("Nicht ausgeführt, keine Daten erwartet");
				return;
			}
			if (batchTransaction.StatusSegment?.GetMaxStatusSeverity() == BACMessageStatus.Error)
			{
				StoreError(batchTransaction.StatusSegment.GetStatusText());
				return;
			}
			else if (batchTransaction.StatusSegment?.GetMaxStatusSeverity() == BACMessageStatus.Warning)
			{
				// Warnings are recorded, but the result is still evaluated.
				StoreWarning(batchTransaction.StatusSegment.GetStatusText());
			}
			// Evaluate result, depending on satement finished
			BACBatchTransactionFundAccounts result = batchTransaction as BACBatchTransactionFundAccounts;
			// Other transaction types in the batch are ignored.
			if (result != null) EvaluateDKFAFResult(result);
			return;
		}
		/// <summary>
		/// Evaluates the result.
		/// </summary>
		/// <param name="aFundAccounts">The transaction.</param>
		private bool EvaluateDKFAFResult(BACBatchTransactionFundAccounts aFundAccounts)
		{
			// The currency comes from the account, not the response. Reference fields are emptied
			// because DKFAF supplies none.
			FinalValueCurrencyCode = Account.BacAccount.Currency;
			PageNumber = string.Empty;
			RelatedReference = string.Empty;
			SafekeepingAccount = string.Empty;
			TransactionReferenceNumber = string.Empty;
			foreach (BACBatchFundAccounts fa in aFundAccounts.FundAccounts)
			{
				// Each fund account with a total overwrites the value, so the last one wins and
				// nothing is summed.
				if (fa.GesamtwertDepotWert != null) FinalValueAmount = fa.GesamtwertDepotWert.Value;
				// Without a holdings date the period falls back to today.
				StatementPeriod = (fa.Bestandsdatum != null) ? fa.Bestandsdatum.Value : DateTime.Today;
				HoldingEntry holdingEntry = new HoldingEntry();
				HoldingEntries.Add(holdingEntry);
				Assign(holdingEntry, fa);
			}
			return true;
		}
		/// <summary>
		/// Assigns the specified holding entry.
		/// </summary>
		/// <param name="holdingEntry">The holding entry.</param>
		/// <param name="entry">The entry.</param>
		private void Assign(HoldingEntry holdingEntry, BACSwiftStatementOfHoldingsEntry entry)
		{
			holdingEntry.AccruedInterestAmount = entry.AccruedInterestAmount;
			holdingEntry.AccruedInterestCurrencyCode = entry.AccruedInterestCurrencyCode;
			holdingEntry.AccruedInterestDays = entry.AccruedInterestDays;
			holdingEntry.DateOfPrice = entry.DateOfPrice;
			// MinValue means no date was sent, so the current time is used instead.
			if (holdingEntry.DateOfPrice == DateTime.MinValue) holdingEntry.DateOfPrice = DateTime.Now;
			holdingEntry.DetailsNarrative = entry.DetailsNarrative;
			holdingEntry.EntryIdentification = entry.EntryIdentification;
			holdingEntry.ExchangeFirstCurrency = entry.ExchangeFirstCurrency;
			holdingEntry.ExchangeRate = entry.ExchangeRate;
			holdingEntry.ExchangeRateEx = entry.ExchangeRateEx;
			holdingEntry.ExchangeSecondCurrency = entry.ExchangeSecondCurrency;
			holdingEntry.IdentificationOfSecurities = entry.IdentificationOfSecurities;
			if (entry.InitialPricePerUnitAmount != null)
			{
				holdingEntry.InitialPricePerUnitAmount = entry.InitialPricePerUnitAmount.Value;
				holdingEntry.InitialPricePerUnitCurrencyCode = entry.InitialPricePerUnitCurrencyCode;
			}
			if (entry.InterestRate != null) holdingEntry.InterestRate = entry.InterestRate.Value;
			holdingEntry.ISIN = entry.ISIN;
			holdingEntry.WKN = entry.WKN;
			holdingEntry.PlaceOfPrice = entry.PlaceOfPrice;
			holdingEntry.PlaceOfSafeKeeping = entry.PlaceOfSafeKeeping;
			holdingEntry.PricePerUnitAmount = entry.PricePerUnitAmount;
			holdingEntry.PricePerUnitCurrencyCode = entry.PricePerUnitCurrencyCode;
			holdingEntry.PricePerUnitQualifier = entry.PricePerUnitQualifier;
			holdingEntry.SecuritiesAvailable = entry.SecuritiesAvailable;
			holdingEntry.SecuritiesAvailableQualifier = entry.SecuritiesAvailableQualifier;
			holdingEntry.SecuritiesNotAvailableDetailsNarrative = entry.SecuritiesNotAvailableDetailsNarrative;
			holdingEntry.SecuritiesNotAvailableUntilDate = entry.SecuritiesNotAvailableUntilDate;
			holdingEntry.SecuritiesQualifier = entry.SecuritiesQualifier;
			holdingEntry.SecuritiesQuantity = entry.SecuritiesQuantity;
			holdingEntry.SecuritiesType = entry.SecuritiesType;
			holdingEntry.SenderToReceiverInformation = entry.SenderToReceiverInformation;
			holdingEntry.TypeOfSafeKeeping = entry.TypeOfSafeKeeping;
			holdingEntry.ValueAmount = entry.ValueAmount;
			holdingEntry.ValueCurrencyCode = entry.ValueCurrencyCode;
			holdingEntry.ValueDate = entry.ValueDate;
			if (holdingEntry.ValueDate == DateTime.MinValue) holdingEntry.ValueDate = DateTime.Now;
			// DKB Workaround
			if (holdingEntry.PricePerUnitAmount == decimal.Zero && holdingEntry.SecuritiesQuantity != decimal.Zero)
			{
				holdingEntry.PricePerUnitAmount = holdingEntry.ValueAmount / holdingEntry.SecuritiesQuantity;
				if (entry.SecuritiesType == "FMT") holdingEntry.PricePerUnitAmount = holdingEntry.PricePerUnitAmount * 100;
			}
			// Runs whether or not the price was derived, so an "FMT" entry without a currency code
			// always gets "PCT".
			if (string.IsNullOrEmpty(holdingEntry.PricePerUnitCurrencyCode) && entry.SecuritiesType == "FMT") holdingEntry.PricePerUnitCurrencyCode = "PCT";
			// /DKB Workaround
		}
		/// <summary>
		/// Assigns the specified holding entry.
		/// </summary>
		/// <param name="holdingEntry">The holding entry.</param>
		/// <param name="aFundAccount">The aFundAccount.</param>
		private void Assign(HoldingEntry holdingEntry, BACBatchFundAccounts aFundAccount)
		{
			// Fields DKFAF does not supply get neutral values, so no stale data remains.
			holdingEntry.AccruedInterestAmount = decimal.Zero;
			holdingEntry.AccruedInterestCurrencyCode = string.Empty;
			holdingEntry.AccruedInterestDays = 0;
			holdingEntry.DetailsNarrative = string.Empty;
			holdingEntry.EntryIdentification = aFundAccount.Fondsdepotposition.Gattungsbezeichnung;
			holdingEntry.ExchangeFirstCurrency = string.Empty;
			// Both dates default to today and are replaced by the price determination date when it
			// is present.
			holdingEntry.DateOfPrice = DateTime.Today;
			holdingEntry.ValueDate = DateTime.Today;
			if (aFundAccount.Fondsdepotposition.DatumDerPreisermittlung != null)
			{
				holdingEntry.ValueDate = aFundAccount.Fondsdepotposition.DatumDerPreisermittlung.Value;
				holdingEntry.DateOfPrice = holdingEntry.ValueDate;
			}
			holdingEntry.ExchangeRate = decimal.Zero;
			if (aFundAccount.Fondsdepotposition.Devisenkurs != null)
			{
				holdingEntry.ExchangeRate = aFundAccount.Fondsdepotposition.Devisenkurs.Value;
			}
			holdingEntry.ExchangeSecondCurrency = string.Empty;
			holdingEntry.IdentificationOfSecurities = string.Empty;
			holdingEntry.InitialPricePerUnitAmount = decimal.Zero;
			holdingEntry.InitialPricePerUnitCurrencyCode = string.Empty;
			holdingEntry.InterestRate = decimal.Zero;
			holdingEntry.ISIN = aFundAccount.Fondsdepotposition.Isin;
			holdingEntry.WKN = aFundAccount.Fondsdepotposition.Fondsproduktnummer;
			holdingEntry.PlaceOfPrice = string.Empty;
			holdingEntry.PlaceOfSafeKeeping = string.Empty;
			// The redemption price wins. Otherwise the balance is divided by the unit count, so
			// 1200 over 40 units gives 30. A zero or missing count leaves the price untouched.
			if (aFundAccount.Fondsdepotposition.ErmittelterRuecknahmepreis != null)
			{
				holdingEntry.PricePerUnitAmount = aFundAccount.Fondsdepotposition.ErmittelterRuecknahmepreis.Value;
			}
			else if (aFundAccount.Fondsdepotposition.Kontenbestand != null && aFundAccount.Fondsdepotposition.KontenbestandInStueck != null && aFundAccount.Fondsdepotposition.KontenbestandInStueck.Value != 0)
				holdingEntry.PricePerUnitAmount = (decimal)aFundAccount.Fondsdepotposition.Kontenbestand.Value / (decimal)aFundAccount.Fondsdepotposition.KontenbestandInStueck.Value;
			holdingEntry.PricePerUnitCurrencyCode = aFundAccount.Fondsdepotposition.Fondswaehrung;
			holdingEntry.PricePerUnitQualifier = string.Empty;
			holdingEntry.SecuritiesAvailable = true;
			holdingEntry.SecuritiesAvailableQualifier = string.Empty;
			holdingEntry.SecuritiesNotAvailableDetailsNarrative = string.Empty;
			holdingEntry.SecuritiesNotAvailableUntilDate = string.Empty;
			holdingEntry.SecuritiesQualifier = string.Empty;
			// Quantity and value are only set when the bank sends them.
			if (aFundAccount.Fondsdepotposition.KontenbestandInStueck != null)
			{
				holdingEntry.SecuritiesQuantity = aFundAccount.Fondsdepotposition.KontenbestandInStueck.Value;
			}
			holdingEntry.SecuritiesType = string.Empty;
			holdingEntry.SenderToReceiverInformation = string.Empty;
			holdingEntry.TypeOfSafeKeeping = string.Empty;
			if (aFundAccount.Fondsdepotposition.Kontenbestand != null)
			{
				holdingEntry.ValueAmount = aFundAccount.Fondsdepotposition.Kontenbestand.Value;
			}
			holdingEntry.ValueCurrencyCode = aFundAccount.Fondsdepotposition.Fondswaehrung;
		}
	}
}
