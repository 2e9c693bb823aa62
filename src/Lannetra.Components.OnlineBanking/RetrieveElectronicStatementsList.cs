using System;
using DDBAC.Net;
using DDBAC.Net.FinTS;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// Purpose
	/// This order type allows the client to retrieve a list of physical bank statements (list 
	/// of post bank statements) for the relevant account . The bank sends the list of
	/// physical bank statements (the full client bank statements) in electronic format (e.g. 
	/// PDF).
	/// HKKAU
	/// This order type allows the client to retrieve a list of physical bank statements (list of 
	/// post bank statements) for the relevant account . The bank sends the list of physical 
	/// bank statements (the full client bank statements) in electronic format (e.g. PDF). 
	/// 
	/// DKKAU
	/// This order type allows the client to retrieve a list of physical bank statements (list of 
	/// post bank statements) for the relevant credit card account. The bank sends the list of 
	/// physical bank statements (the full client bank statements) in electronic format (e.g. 
	/// PDF).
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None)]
	[ProgId("OnlineBanking.RetrieveElectronicStatementsList")]
	[GuidAttribute("7AF8DB38-A22A-40F3-B6E7-ABA1B84D6971")]
	public class RetrieveElectronicStatementsList : ExecuteOrder, IRetrieveElectronicStatementsList
	{
		/// <summary>
		/// Die Liste der elektronischen Kontoauszüge.
		/// </summary>
		ElectronicStatements _electronicStatements = new ElectronicStatements();
		/// <summary>
		/// Gets the el ectronic statements.
		/// </summary>
		/// <value>The el ectronic statements.</value>
		public ElectronicStatements ElectronicStatements
		{
			get { return _electronicStatements; }
		}
		/// <summary>
		/// Gets the last retrieval date.
		/// </summary>
		/// <value>The last retrieval date.</value>
		public DateTime LastRetrievalDate { get; private set; }
		/// <summary>
		/// Gets the format.
		/// </summary>
		/// <value>The format.</value>
		public ElectronicStatementFormat Format { get; private set; }
		/// <summary>
		/// Gets the kontoauszugsnummer.
		/// </summary>
		/// <value>The kontoauszugsnummer.</value>
		public int StatementNumber { get; private set; }
		/// <summary>
		/// Gets the year.
		/// </summary>
		/// <value>The year.</value>
		public int StatementYear { get; private set; }
		/// <summary>
		/// The parent window.
		/// </summary>
		nint ParentWindow
		{
			get; set;
		}
		/// <summary>
		/// Is the order supported by the account.
		/// </summary>
		/// <param name="account">The account.</param>
		/// <returns><c>true</c> if the order is supported; <c>false</c></returns>
		public bool IsSupported(Account account)
		{
			// True when any one of the three order types is listed. Each retrieve method still
			// needs its own specific type, so passing this check alone does not mean a request is
			// sent.
			if (SupportsDirectRetrieval(account) || SupportsDKKAU(account) || SupportsHKKAU(account)) return true;
			return false;
		}
		/// <summary>
		/// Supportses the HKKAU.
		/// </summary>
		/// <param name="account">The account.</param>
		/// <returns>
		/// 	<c>true</c> if [supports HKKAU] [the specified account]; otherwise, <c>false</c>.
		/// </returns>
		public bool SupportsHKKAU(Account account)
		{
			// HKKAU
			return account.SupportedTypes.Exist("HKKAU");
		}
		/// <summary>
		/// Supportses the DKKAU.
		/// </summary>
		/// <param name="account">The account.</param>
		/// <returns>
		/// 	<c>true</c> if [supports DKKAU] [the specified account]; otherwise, <c>false</c>.
		/// </returns>
		public bool SupportsDKKAU(Account account)
		{
			// DKKAU
			return account.SupportedTypes.Exist("DKKAU");
		}
		/// <summary>
		/// Supportses the direct retrieval.
		/// </summary>
		/// <param name="account">The account.</param>
		/// <returns>
		/// 	<c>true</c> if [supports direct retrieval] [the specified account]; otherwise, <c>false</c>.
		/// </returns>
		public bool SupportsDirectRetrieval(Account account)
		{
			// HKEKA, HKEKP
			return account.SupportedTypes.Exist("HKEKA") ||
				account.SupportedTypes.Exist("HKEKP");
		}
		/// <summary>
		/// Retrieve the electronic statemnts list with a date range.
		/// </summary>
		/// <returns><c>true</c> if Execute succeeds; <c>false</c> if it fails.</returns>
		public bool RetrieveByDateRange(nint parentWindow, DateTime lastRetrievalDate)
		{
			bool retValue = false;
			// Fails when the account lists none of HKEKA, HKEKP, DKKAU or HKKAU. A supported
			// account without DKKAU returns false without contacting the bank.
			if (!IsSupported(Account)) throw new System.Exception("Der Geschäftsvorfall Liste der Kontoauszüge abholen, wird von Ihrer Bank nicht unterstützt.");
			// Speicher sichern
			ParentWindow = parentWindow;
			// Threshold for EvaluateDKKAUResult: only settlements dated strictly after this value
			// are listed.
			this.LastRetrievalDate = lastRetrievalDate;
			// Evaluation only appends, so the list is emptied first to hold just this call's
			// results.
			ElectronicStatements.Clear();
            if (this.SupportsDKKAU(this.Account))
            {
                // Passing true forces the DKKAU order even when the account also supports HKKAU.
                BACTransactionBase order = this.GetOrder(true);
                retValue = this.Execute(parentWindow, order);
                if (retValue)
                    retValue = this.EvaluateDKKAUResult(order);
            }
			return retValue;
		}

		/// <summary>
		/// Retrieves the specified parent window.
		/// </summary>
		/// <param name="parentWindow">The parent window.</param>
		/// <param name="lastYear">The last year.</param>
		/// <param name="lastNumber">The last number.</param>
		/// <param name="format">The format.</param>
		/// <returns></returns>
		public bool RetrieveByYearNumberRange(nint parentWindow, int lastYear, int lastNumber, ElectronicStatementFormat format)
		{
			bool retValue = false;
			if (!IsSupported(Account)) throw new System.Exception("Der Geschäftsvorfall Liste der Kontoauszüge abholen, wird von Ihrer Bank nicht unterstützt.");
			// Speicher sichern
			ElectronicStatements.Clear();
			ParentWindow = parentWindow;
			// Year and number together form the threshold EvaluateHKKAUResult filters on.
			this.StatementYear = lastYear;
			this.StatementNumber = lastNumber;
			this.Format = format;

			if (this.SupportsHKKAU(this.Account))
			{
				// Without the flag GetOrder prefers HKKAU, the only type this method evaluates.
				BACTransactionBase order = this.GetOrder();
				retValue = this.Execute(parentWindow, order);
				if (retValue)
					retValue = this.EvaluateHKKAUResult(order);
			}
			return retValue;
		}

		/// <summary>
		/// Retrieves the specified parent window.
		/// </summary>
		/// <param name="parentWindow">The parent window.</param>
		/// <param name="format">The format.</param>
		/// <returns></returns>
		public bool Retrieve(nint parentWindow, ElectronicStatementFormat format)
		{
			bool retValue = false;
			if (!SupportsDirectRetrieval(Account)) throw new System.Exception("Der Geschäftsvorfall Liste der Kontoauszüge abholen, wird von Ihrer Bank nicht unterstützt.");
			// Speicher sichern
			ElectronicStatements.Clear();
			ParentWindow = parentWindow;
			this.Format = format;
			// HKEKP wins over HKEKA when both are listed. If the HKEKP helper rejects the account,
			// HKEKA is not tried and the result is false.
			if (Account.SupportedTypes.Exist("HKEKP"))
			{
				RetrieveHKEKPStatement order = new RetrieveHKEKPStatement();
				if (order.IsSupported(Account))
				{
					BACTransactionBase cOrder = order.GetOrder(Account);
					retValue = this.Execute(parentWindow, cOrder);
					if (retValue)
						retValue = this.EvaluateHKEKPResult(cOrder, order);
				}
			}
			else if (Account.SupportedTypes.Exist("HKEKA"))
			{
				RetrieveHKEKAStatement order = new RetrieveHKEKAStatement();
				if (order.IsSupported(Account))
				{
					// Only the HKEKA helper receives the requested format.
					order.Format = Format;
					BACTransactionBase cOrder = order.GetOrder(Account);
					retValue = this.Execute(parentWindow, cOrder);
					if (retValue)
						retValue = this.EvaluateHKEKAResult(cOrder, order);
				}
			}
			return retValue;
		}
		/// <summary>
		/// Gets the AcctList order.
		/// </summary>
		private BACTransactionBase GetOrder(bool dkkau = false)
		{
			BACTransactionBase retValue = null;
            // Returns null when neither type is listed; both callers check support before calling.
            if (!dkkau && SupportsHKKAU(Account))
            {
                AcctStatementList order = new AcctStatementList(this.Account.BacAccount);
                order.InsertOrderingAccount(this.Account.BacAccount);
                retValue = order;
            }
            else if (SupportsDKKAU(Account))
            {
                DKKAU order = new DKKAU(this.Account.BacAccount);
                order.InsertOrderingAccount(this.Account.BacAccount);
                // The DKKAU request carries the account number as the card number.
                order.Kreditkartennummer = this.Account.BacAccount.AccountNumber;
                retValue = order;
            }
			return retValue;
		}
		/// <summary>
		/// Evaluates the result R_e_HKKAU.
		/// </summary>
		/// <param name="order">The order.</param>
		/// <returns>Always <c>true</c>.</returns>
		private bool EvaluateHKKAUResult(BACTransactionBase order)
		{
			// HKKAU_Response_Data
			AcctStatementList parent = (AcctStatementList)order;
			foreach (AcctStatementList.Response response in parent)
			{
				if (response.Year != null)
				{
					// Keeps only statements after the last known one. With StatementYear 2023 and
					// StatementNumber 5, 2022/9 and 2023/5 are skipped, while 2023/6 and 2024/1
					// are kept. Entries without a year or number pass the filter.
					if (response.Year.Value < StatementYear)
						continue;
				}
				if (response.AcctStatementNo != null)
				{
					if (StatementYear == response.Year)
					{
						if (response.AcctStatementNo.Value <= StatementNumber)
							continue;
					}
				}
				ElectronicStatement e = new ElectronicStatement();
				ElectronicStatements.Add(e);
				if (response.AcctStatementNo != null) e.StatementNumber = response.AcctStatementNo.Value;
				if (response.Year != null) e.StatementYear = response.Year.Value;
				// Convert.ToInt32 yields 0 for a null string and throws on text that is not a
				// number.
				e.ReceiptCodeState = Convert.ToInt32(response.ResponseSegment.GetDEString("Quittierung", 1));
				if (response.RequestPossible != null) e.ReceiptCodePossible = response.RequestPossible.Value;
				if (response.Date != null) e.CreationDate = response.Date.Value;
				if (response.Time != null)
				{
					// Only hour, minute and second are added to the date, so Time 14:30:15 adds
					// 14h 30m 15s and milliseconds are dropped.
					DateTime time = response.Time.Value;
					e.CreationDate = e.CreationDate.AddHours(time.Hour);
					e.CreationDate = e.CreationDate.AddMinutes(time.Minute);
					e.CreationDate = e.CreationDate.AddSeconds(time.Second);
				}
				string art = response.ResponseSegment.GetDEString("Erstellart", 1);
				// An empty creation type leaves the statement's existing value unchanged.
				if (!string.IsNullOrEmpty(art)) e.CreationArt = art;
			}
			return true;
		}
		/// <summary>
		/// Evaluates the result R_e_DKKAU.
		/// </summary>
		/// <param name="order">The order.</param>
		/// <returns>Always <c>true</c>.</returns>
		private bool EvaluateDKKAUResult(BACTransactionBase order)
		{
			// DKKAU_Response_Data
			DKKAU parent = (DKKAU)order;
			foreach (DKKAU.Response.__Abrechnungsinformation inf in
				parent.getResponse.Abrechnungsinformation)
			{
				DateTime date = Utilities.ParseStringToDate(inf.Abrechnungsdatum);
				// Dates equal to LastRetrievalDate are skipped as already known.
				if (date <= LastRetrievalDate) continue;
				ElectronicStatement e = new ElectronicStatement();
				ElectronicStatements.Add(e);
				e.Id = inf.Abrechnungskennzeichen;
				e.ReceiptCodeState = 0;
				if (inf.AbrechnungBereitsAbgerufen != null)
				{
					// 0 means the bank sent no flag, 1 means already retrieved and 2 means not yet
					// retrieved.
					e.ReceiptCodeState = ((bool)inf.AbrechnungBereitsAbgerufen) ? 1 : 2;
				}
				e.CreationDate = date;
				if (inf.AbrechnungsbetragWert != null) e.ClosingBalanceAmount = (decimal)inf.AbrechnungsbetragWert;
				// A "D" indicator stores the amount as negative: 120.50 becomes -120.50.
				if (inf.AbrechnungsbetragSollHabenKennzeichen == "D") e.ClosingBalanceAmount = decimal.Negate(e.ClosingBalanceAmount);
				e.CreationArt = "Online";
			}
			return true;
		}
		/// <summary>
		/// Evaluates the result R_HKEKA.
		/// </summary>
		/// <param name="order">The order.</param>
		/// <returns>The result of storing the last statement; <c>false</c> if there is none.</returns>
		internal bool EvaluateHKEKAResult(BACTransactionBase order, RetrieveHKEKAStatement retrieveHKEKAStatement)
		{
			bool retValue = false;
			AcctStatement parent = (AcctStatement)order;
			if (parent.getResponse != null)
			{
				// The parameter is read once and its ReceiptRequired flag is passed to every
				// response.
				ElectronicStatementParameter parameter = retrieveHKEKAStatement.GetParameter(Account);
				foreach (AcctStatement.Response response in parent)
				{
					// HKEKA_Response_Data
					// 2
					retrieveHKEKAStatement.ElectronicStatement = new ElectronicStatement();
					ElectronicStatements.Add(retrieveHKEKAStatement.ElectronicStatement);
					// 3
					retValue = retrieveHKEKAStatement.StoreOrder(response, parameter.ReceiptRequired);
				}
			}
			// False when there is no response or no entries. Otherwise this is the result of the
			// last StoreOrder call only.
			return retValue;
		}
		/// <summary>
		/// Evaluates the result R_HKEKP.
		/// </summary>
		/// <param name="order">The order.</param>
		/// <returns>The result of storing the last statement; <c>false</c> if there is none.</returns>
		internal bool EvaluateHKEKPResult(BACTransactionBase order, RetrieveHKEKPStatement retrieveHKEKPStatement)
		{
			bool retValue = false;
			AcctStatementPDF parent = (AcctStatementPDF)order;
			if (parent.getResponse != null)
			{
				ElectronicStatementParameter parameter = retrieveHKEKPStatement.GetParameter(Account);
				foreach (AcctStatementPDF.Response response in parent)
				{
					// HKEKP_Response_Data
					// 2
					retrieveHKEKPStatement.ElectronicStatement = new ElectronicStatement();
					ElectronicStatements.Add(retrieveHKEKPStatement.ElectronicStatement);
					// 3
					retValue = retrieveHKEKPStatement.StoreOrder(response, parameter.ReceiptRequired);
				}
			}
			return retValue;
		}
	}
}
