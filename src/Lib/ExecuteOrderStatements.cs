/*
 * Fetches booked and non-booked statement lines for an account and exposes them, with balance
 * data, to COM clients. RetrieveStatements is the entry point. IsSupported picks one
 * RetrieveStatementsBase strategy (CAMT when preferred, then MT940, credit card, savings contract)
 * and caches it. Retrieve then asks that strategy how many jobs to run, builds each job with
 * GetOrder and runs it through the inherited Execute. EvaluateResult then fills the strategy's
 * Statements and NonBookedStatements. The balance properties and collections read through to the
 * cached strategy, falling back to zero, empty, MinValue or null when none is chosen. The static
 * Assign maps one SWIFT statement line into a Statement.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// All setters are internal, so COM clients can only read; in the shown code, values are filled
    /// by RetrieveStatementsBase.Assign.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.Statement")]
    [Guid("596600AD-36A0-43CB-8E47-534D49A2B46D")]
    public class Statement : BaseObject, IStatement
    {
        public DateTime EntryDate
        {
            get;
            internal set;
        }

        public DateTime ValidityDate
        {
            get;
            internal set;
        }

        public string Payee
        {
            get;
            internal set;
        }

        public decimal Amount
        {
            get;
            internal set;
        }

        public decimal OriginalAmount
        {
            get;
            internal set;
        }

        public decimal Rate
        {
            get;
            internal set;
        }

        public string CurrencyCode
        {
            get;
            internal set;
        }

        public string Memo
        {
            get;
            internal set;
        }

        public string SepaPurpose
        {
            get;
            internal set;
        }
        public bool ContainsSepa
        {
            get;
            internal set;
        }

        public string EndToEndId
        {
            get;
            internal set;
        }

        public string MandateReference
        {
            get;
            internal set;
        }

        public string CreditorId
        {
            get;
            internal set;
        }

        public string DifferentRecipient
        {
            get;
            internal set;
        }

        public string DifferentOriginator
        {
            get;
            internal set;
        }

        public string PurposeCode
        {
            get;
            internal set;
        }

        public string TransactionType
        {
            get;
            internal set;
        }

        public string CustomerReference
        {
            get;
            internal set;
        }

        public string InstitutionReference
        {
            get;
            internal set;
        }

        public int BusinessTransactionCode
        {
            get;
            internal set;
        }

        public string BusinessTransactionText
        {
            get;
            internal set;
        }

        public string PrimaNoteNumber
        {
            get;
            internal set;
        }

        public string IBAN
        {
            get;
            internal set;
        }

        public string BIC
        {
            get;
            internal set;
        }

        public string TextKeySupplement
        {
            get;
            internal set;
        }

        public string StatementNumber
        {
            get;
            internal set;
        }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.Statements")]
    [Guid("60CCC405-8E93-4874-9F70-ECDF2CE57F9F")]
    public class Statements : BaseObjects, IStatements
    {
        /// <summary>
        /// Only delegates to the base count.
        /// </summary>
        public override int Count {
            get
            {
                return base.Count;
            }
        }

        public void Add(Statement line)
        {
            base.Add(line);
        }

        /// <summary>
        /// Hides the base GetItem and casts the stored item to Statement.
        /// </summary>
        public new Statement GetItem(int index)
        {
            return (Statement)base.GetItem(index);
        }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.RetrieveStatements")]
    [Guid("CB327499-C22D-4574-AFE1-83DF21DA7CB9")]
    public class RetrieveStatements : ExecuteOrder, IRetrieveStatements
    {
        /// <summary>
        /// Empty by default, which turns file saving off in Retrieve. When set, it is the directory
        /// passed to SaveToFile.
        /// </summary>
        string storagePath = string.Empty;
        public string StatementsStoragePath {
            get
            {
                return this.storagePath;
            }

            set
            {
                this.storagePath = value;
            }
        }

        /// <summary>
        /// The cached strategy. It stays null until IsSupported succeeds, whether called directly
        /// or through SupportCustomDate, GetEarliestDate or Retrieve. It is reset to null when
        /// PreferCamt changes value or IsSupported finds no match.
        /// </summary>
        private RetrieveStatementsBase retrieveStatements = null;
        public bool HasBalanceInfo {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return false;
                }

                return this.retrieveStatements.HasBalanceInfo;
            }
        }

        /// <summary>
        /// This and the following balance getters return the values left by the strategy's last
        /// EvaluateResult; nothing is recomputed on read.
        /// </summary>
        public decimal OpeningBalanceAmount {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return Decimal.Zero;
                }
                return this.retrieveStatements.OpeningBalanceAmount;
            }
        }

        public decimal ClosingBalanceAmount {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return Decimal.Zero;
                }
                return this.retrieveStatements.ClosingBalanceAmount;
            }
        }

        public decimal TotalClosingBalanceAmount {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return Decimal.Zero;
                }
                return this.retrieveStatements.TotalClosingBalanceAmount;
            }
        }

        public string OpeningBalanceCurrencyCode {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return string.Empty;
                }
                return this.retrieveStatements.OpeningBalanceCurrencyCode;
            }
        }

        public string ClosingBalanceCurrencyCode {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return string.Empty;
                }
                return this.retrieveStatements.ClosingBalanceCurrencyCode;
            }
        }

        public DateTime OpeningBalanceDate {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return DateTime.MinValue;
                }
                return this.retrieveStatements.OpeningBalanceDate;
            }
        }

        public DateTime ClosingBalanceDate {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return DateTime.MinValue;
                }
                return this.retrieveStatements.ClosingBalanceDate;
            }
        }

        public string StatementNumber {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return string.Empty;
                }
                return this.retrieveStatements.StatementNumber;
            }
        }

        public string AccountIdentificationCode {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return string.Empty;
                }
                return this.retrieveStatements.AccountIdentificationCode;
            }
        }

        private bool preferCamt = false;

        /// <summary>
        /// If set to true, the framework tries to retrieve the account statements in CAMT format. Otherwise (default) it tries in MT940 format.
        /// </summary>
        public bool PreferCamt
        {
            get
            {
                return this.preferCamt;
            }

            set
            {
                // Changing the preference drops the cached strategy, so the next call re-runs
                // IsSupported with the new format order. Setting the same value keeps the current
                // strategy.
                if (preferCamt != value)
                {
                    retrieveStatements = null;
                }

                this.preferCamt = value;
            }
        }

        /// <summary>
        /// The first strategy that supports the account is cached and the rest are not tried. CAMT
        /// is tried only when PreferCamt is true. If none matches, the cache ends up null and the
        /// result is false.
        /// </summary>
        public bool IsSupported(Account account)
        {
            retrieveStatements = null;
            if (PreferCamt)
            {
                RetrieveCamtStatements camtRetriever = new RetrieveCamtStatements();
                if (camtRetriever.IsSupported(account))
                {
                    retrieveStatements = camtRetriever;
                    return true;
                }
            }

            RetrieveMT940Statements mt940Retriever = new RetrieveMT940Statements();
            if (mt940Retriever.IsSupported(account))
            {
                retrieveStatements = mt940Retriever;
                return true;
            }
            RetrieveCreditCardStatements ccRetriever = new RetrieveCreditCardStatements();
            if (ccRetriever.IsSupported(account))
            {
                retrieveStatements = ccRetriever;
                return true;
            }

            RetrieveSavingsContractStatements savingsRetriever = new RetrieveSavingsContractStatements();
            if (savingsRetriever.IsSupported(account))
            {
                retrieveStatements = savingsRetriever;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the strategy's own collection object, so clearing or adding through this
        /// property changes the strategy's list. Null until a strategy is chosen.
        /// </summary>
        public Statements Statements {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return null;
                }

                return this.retrieveStatements.Statements;
            }
        }

        public Statements NonBookedStatements
        {
            get
            {
                if (this.retrieveStatements == null)
                {
                    return null;
                }

                return this.retrieveStatements.NonBookedStatements;
            }
        }

        /// <summary>
        /// Selects a strategy lazily only when none is cached. Once one is set, it is reused for
        /// whatever account is passed here until PreferCamt changes or IsSupported runs again.
        /// </summary>
        public bool SupportCustomDate(Account account)
        {
            if (retrieveStatements == null && IsSupported(account) == false)
            {
                return false;
            }

            return retrieveStatements.SupportCustomDate(account);
        }

        /// <summary>
        /// Throws a plain Exception carrying a German message when no strategy supports the
        /// account, instead of returning a default date.
        /// </summary>
        public DateTime GetEarliestDate (Account account)
        {
            if (retrieveStatements == null && IsSupported(account) == false)
            {
                throw new Exception("Der Geschäftsvorfall Umsatzabholung wird von Ihrer Bank nicht unterstützt.");
            }

            return retrieveStatements.GetEarliestDate(account);
        }

        /// <summary>
        /// dateRange, fromDate and toDate are only handed to the strategy's GetOrder; for MT940,
        /// dateRange false means neither date is set on the job.
        /// </summary>
        public bool Retrieve(IntPtr parentWindow, bool dateRange, DateTime fromDate, DateTime toDate)
        {
            bool retval = false;

            if (retrieveStatements == null && IsSupported(Account) == false)
            {
                throw new Exception("Der Geschäftsvorfall Umsatzabholung wird von Ihrer Bank nicht unterstützt.");
            }

            // These are the strategy's collections, so clearing here drops lines from any earlier
            // Retrieve or LoadFromFile before new ones are added.
            Statements.Clear();
            NonBookedStatements.Clear();

            int count = retrieveStatements.GetCountOrders(Account);
            // GetCountOrders is 1 unless a strategy overrides it. With several jobs, lines
            // accumulate in the same collections and a failed job does not stop later ones. retval
            // and the balance properties reflect only the last job.
            for (int idx = 0; idx < count; ++idx ) { 
                DDBAC.Net.BACTransactionBase order = retrieveStatements.GetOrder(idx, Account, dateRange, fromDate, toDate);

                retval = Execute(parentWindow, order);
                if (retval) {
                    // EvaluateResult runs only after a successful Execute, and the file is written
                    // only after EvaluateResult succeeds and a storage path is set.
                    retval = retrieveStatements.EvaluateResult();
                    if (retval && string.IsNullOrEmpty(StatementsStoragePath) == false)
                    {
                        retrieveStatements.SaveToFile(StatementsStoragePath);
                    }
                }
            }

            return retval;
        }
    }

    /// <summary>
    /// Default virtual members describe a strategy that supports nothing, needs one job, builds no
    /// order and yields no result. The order field carries the job from GetOrder to EvaluateResult
    /// and SaveToFile, so these must be called in that order on the same instance.
    /// </summary>
    internal abstract class RetrieveStatementsBase
    {
        internal bool HasBalanceInfo { get; set; }
        internal decimal OpeningBalanceAmount { get; set; }
        internal decimal ClosingBalanceAmount { get; set; }
        internal decimal TotalClosingBalanceAmount { get; set; }
        internal string OpeningBalanceCurrencyCode { get; set; }
        internal string ClosingBalanceCurrencyCode { get; set; }
        internal DateTime OpeningBalanceDate { get; set; }
        internal DateTime ClosingBalanceDate { get; set; }
        internal string StatementNumber { get; set; }
        internal string AccountIdentificationCode { get; set; }
        /// <summary>
        /// Created once per strategy and never replaced, which lets RetrieveStatements hand these
        /// references out; they are only emptied by the caller.
        /// </summary>
        protected Statements _statements = new Statements();
        protected Statements _nonBookedStatements = new Statements();
        protected DDBAC.Net.BACTransactionBase order;

        public Statements Statements
        {
            get
            {
                return _statements;
            }
        }

        public Statements NonBookedStatements
        {
            get
            {
                return _nonBookedStatements;
            }
        }

        internal virtual bool IsSupported(Account account)
        {
            return false;
        }

        internal virtual bool SupportCustomDate(Account account)
        {
            return false;
        }

        internal virtual DateTime GetEarliestDate(Account account)
        {
            return DateTime.MinValue;
        }

        internal virtual int GetCountOrders (Account account)
        {
            return 1;
        }

        internal virtual DDBAC.Net.BACTransactionBase GetOrder(int idx, Account account, bool dateRange, DateTime fromDate, DateTime toDate)
        {
            return null;
        }

        internal virtual bool EvaluateResult()
        {
            return false;
        }

        internal virtual bool SaveToFile (string storagePath)
        {
            return false;
        }

        internal virtual bool LoadFromFile (string mt940File)
        {
            return false;
        }

        /// <summary>
        /// Amount is copied into both Amount and OriginalAmount with Rate fixed at 1, so no
        /// currency conversion is applied here.
        /// </summary>
        internal static void Assign (Statement statement, DDBAC.Net.Swift.BACSwiftStatementLine aLine, bool nonBooked)
        {
            statement.Amount = aLine.Amount;
            statement.OriginalAmount = aLine.Amount;
            statement.Rate = 1.0m;
            statement.CurrencyCode = aLine.CurrencyCode;
            statement.ValidityDate = aLine.ValidityDate;
            statement.EntryDate = aLine.EntryDate;
            // Non-booked lines without an entry date take the validity date, while booked ones
            // keep MinValue. When both dates exist and are more than 180 days apart, the entry
            // date moves to the validity date's year. For example, an entry 360 days before a
            // validity date in the next year gets AddYears(1) and lands about five days after it.
            if (statement.EntryDate == DateTime.MinValue) {
                if (nonBooked) {
                    statement.EntryDate = statement.ValidityDate;
                }
            } else {
                if (nonBooked) {
                    TimeSpan diff = statement.ValidityDate.Subtract(statement.EntryDate);
                    if (Math.Abs(diff.Days) > 180) {
                        statement.EntryDate = statement.EntryDate.AddYears(statement.ValidityDate.Year - statement.EntryDate.Year);
                    }
                }
            }
            // RecipientName2 is appended with no separator, so "ABC" and "DEF" give "ABCDEF".
            // Without RecipientName1 the Name field is used, and if both are empty Payee stays
            // null.
            if (string.IsNullOrEmpty(aLine.RecipientName1) == false)
            {
                statement.Payee = aLine.RecipientName1;
                if (string.IsNullOrEmpty(aLine.RecipientName2) == false)
                {
                    statement.Payee += aLine.RecipientName2;
                }
            }
            else if (string.IsNullOrEmpty(aLine.Name) == false)
            {
                statement.Payee = aLine.Name;
            }
            // Purpose lines are joined with CRLF, so "A" and "B" give "A\r\nB". A separator is
            // only added once Memo is non-empty, so leading empty lines add nothing. Purpose is
            // used only when there are no purpose lines.
            if (aLine.PurposeLines.Count > 0)
            {
                foreach (string line in aLine.PurposeLines)
                {
                    if (string.IsNullOrEmpty(statement.Memo) == false)
                    {
                        statement.Memo += "\r\n";
                    }
                    statement.Memo += line;
                }
            }
            else if (string.IsNullOrEmpty(aLine.Purpose) == false)
            {
                statement.Memo = aLine.Purpose;
            }
            statement.SepaPurpose = aLine.SepaPurpose;
            statement.ContainsSepa = aLine.ContainsSepa;
            statement.EndToEndId = aLine.EndToEndID;
            statement.MandateReference = aLine.MandateReference;
            statement.CreditorId = aLine.CreditorID;
            statement.DifferentRecipient = aLine.DifferentRecipient;
            statement.DifferentOriginator = aLine.DifferentOriginator;
            statement.PurposeCode = aLine.PurposeCode;
            statement.TransactionType = aLine.TransactionType;
            statement.CustomerReference = aLine.CustomerReference;
            statement.InstitutionReference = aLine.InstitutionReference;
            statement.BusinessTransactionCode = aLine.BusinessTransactionCode;
            statement.BusinessTransactionText = aLine.BusinessTransactionText;
            statement.PrimaNoteNumber = aLine.PrimaNoteNumber;
            statement.IBAN = aLine.IBAN;
            // IBAN falls back to the account number and BIC to the bank code when the SEPA fields
            // are empty.
            if (string.IsNullOrEmpty(statement.IBAN))
            {
                statement.IBAN = aLine.AccountNumber;
            }
            statement.BIC = aLine.BIC;
            if (string.IsNullOrEmpty(statement.BIC))
            {
                statement.BIC = aLine.BankCode;
            }
            statement.TextKeySupplement = aLine.TextKeySupplement;
            statement.StatementNumber = aLine.StatementNumber;

            // When no purpose was found, Memo becomes the business transaction text, a space, then
            // the customer reference unless it is "NONREF". Text "T" with reference "R" gives "T
            // R", and with "NONREF" gives "T ".
            if (string.IsNullOrEmpty(statement.Memo))
            {
                statement.Memo = statement.BusinessTransactionText;
                if (!string.IsNullOrEmpty(statement.Memo))
                {
                    statement.Memo += " ";
                }
                if (!string.IsNullOrEmpty(statement.CustomerReference) && statement.CustomerReference != "NONREF")
                {
                    statement.Memo += statement.CustomerReference;
                }
            }

        }
    }

    /// <summary>
    /// MT940 strategy built on the FinTS AcctMvmtsSpecifiedPeriod job. Support and date limits are
    /// read from the BPD segment that FindOptimalBPDSegment returns for the job's HBCICode.
    /// </summary>
    internal class RetrieveMT940Statements : RetrieveStatementsBase
    {
        internal override bool IsSupported (Account account)
        {
            // A null account throws. A missing segment returns false here, whereas
            // SupportCustomDate and GetEarliestDate throw in that case.
            if (account == null)
                throw new Exception("account should be passed.");
            DDBAC.Net.BACSegment segment = account.BacAccount.FindOptimalBPDSegment(DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod.Parameter.HBCICode);
            if (segment == null)
                return false;
            return true;
        }

        internal override bool SupportCustomDate(Account account)
        {
            DDBAC.Net.BACSegment BpdSegment = account.BacAccount.FindOptimalBPDSegment(DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod.Parameter.HBCICode);
            if (BpdSegment == null)
                throw new Exception("Der Geschäftsvorfall Umsatzabholung über MT940 wird von Ihrer Bank nicht unterstützt.");
            DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod.Parameter Parameter = new DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod.Parameter(BpdSegment);
            // Custom date ranges count as supported only when the bank parameters carry a cutoff
            // value.
            if (Parameter.AcctMvmtsSpecifiedPeriod_Param.AcctMvmtData_Cutoff.HasValue)
                return true;
            else
                return false;    
        }

        internal override DateTime GetEarliestDate(Account account)
        {
            DateTime earliest = DateTime.Today;
            DDBAC.Net.BACSegment BpdSegment = account.BacAccount.FindOptimalBPDSegment(DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod.Parameter.HBCICode);
            if (BpdSegment == null)
                throw new Exception("Der Geschäftsvorfall Umsatzabholung über MT940 wird von Ihrer Bank nicht unterstützt.");
            DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod.Parameter Parameter = new DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod.Parameter(BpdSegment);
            // With a cutoff of 90, the earliest date is today minus 90 days. Without a cutoff, it
            // stays today.
            if (Parameter.AcctMvmtsSpecifiedPeriod_Param.AcctMvmtData_Cutoff.HasValue)
            {
                earliest = DateTime.Today.Subtract(new TimeSpan(Parameter.AcctMvmtsSpecifiedPeriod_Param.AcctMvmtData_Cutoff.Value, 0, 0, 0));
            }

            return earliest;
        }

        internal override DDBAC.Net.BACTransactionBase GetOrder(int idx, Account account, bool dateRange, DateTime fromDate, DateTime toDate)
        {
            DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod StatementTransaction = new DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod(account.BacAccount);
            StatementTransaction.InsertOrderingAccount(account.BacAccount);
            StatementTransaction.All_Acct = false;
            // EndDate is set only when toDate is before today. A toDate of today or later leaves
            // it unset, and so does dateRange false, which sets neither date.
            if (dateRange)
            {
                StatementTransaction.StartDate = fromDate;
                if (toDate < DateTime.Today)
                    StatementTransaction.EndDate = toDate;
            }

            // Kept in the field so EvaluateResult and SaveToFile can read this job's response
            // after Execute.
            order = StatementTransaction;
            return StatementTransaction;
        }

        /// <summary>
        /// A null response returns false with HasBalanceInfo false and the collections untouched.
        /// The collections are not cleared here; RetrieveStatements.Retrieve does that.
        /// </summary>
        internal override bool EvaluateResult()
        {
            bool retval = false;
            HasBalanceInfo = false;
            DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod statementTransaction = (DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod)order;
            if (statementTransaction.getResponse != null)
            {
                HasBalanceInfo = true;
                OpeningBalanceAmount = statementTransaction.getResponse.BookedTrans.OpeningBalanceAmount;
                OpeningBalanceCurrencyCode = statementTransaction.getResponse.BookedTrans.OpeningBalanceCurrencyCode;
                OpeningBalanceDate = statementTransaction.getResponse.BookedTrans.OpeningBalanceDate;
                ClosingBalanceAmount = statementTransaction.getResponse.BookedTrans.ClosingBalanceAmount;
                // The total starts at the booked closing balance and each non-booked amount is
                // added below. A closing balance of 100 with non-booked lines of -20 and 5 gives
                // 85.
                TotalClosingBalanceAmount = ClosingBalanceAmount;
                ClosingBalanceCurrencyCode = statementTransaction.getResponse.BookedTrans.ClosingBalanceCurrencyCode;
                ClosingBalanceDate = statementTransaction.getResponse.BookedTrans.ClosingBalanceDate;
                StatementNumber = statementTransaction.getResponse.BookedTrans.StatementNumber;
                AccountIdentificationCode = statementTransaction.getResponse.BookedTrans.AccountIdentificationCode;
                foreach (DDBAC.Net.Swift.BACSwiftStatementLine aLine in statementTransaction.getResponse.BookedTrans.StatementLines)
                {
                    Statement statement = new Statement();
                    Statements.Add(statement);
                    Assign(statement, aLine, false);
                }

                // non booked statements.
                if (statementTransaction.getResponse.NonbookedTrans != null && statementTransaction.getResponse.NonbookedTrans.StatementLines.Count > 0)
                {
                    foreach (DDBAC.Net.Swift.BACSwiftStatementLine aLine in statementTransaction.getResponse.NonbookedTrans.StatementLines)
                    {
                        Statement statement = new Statement();
                        NonBookedStatements.Add(statement);
                        Assign(statement, aLine, true);
                        TotalClosingBalanceAmount += statement.Amount;
                    }
                }

                retval = true;
            }

            return retval;
        }

        /// <summary>
        /// Only the booked part is written, as IBAN_year_MM_dd_MT940.TXT in storagePath, with month
        /// 3 and day 7 written as _03_07. WriteAllBytes overwrites, so a second retrieval on the
        /// same day replaces the file.
        /// </summary>
        internal override bool SaveToFile (string storagePath)
        {
            bool retval = false;

            DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod statementTransaction = (DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriod)order;
            if (statementTransaction.getResponse != null)
            {
                DateTime now = DateTime.Today;
                string dateString = now.Year.ToString() + "_" + now.Month.ToString("D2") + "_" + now.Day.ToString("D2");

                string fileName = order.ExecutingAccount.IBAN + "_" + dateString + "_MT940.TXT";
                string targetPath = System.IO.Path.Combine(storagePath, fileName);

                System.IO.File.WriteAllBytes(targetPath, statementTransaction.getResponse.BookedTrans.Save());

                retval = true;
            }

            return retval;
        }

        /// <summary>
        /// Appends booked lines from an MT940 file to Statements without clearing them and without
        /// setting any balance property; the method returns true once loading finishes.
        /// </summary>
        internal override bool LoadFromFile(string mt940File)
        {

            DDBAC.Net.Swift.BACSwiftStatement mt940Statement = new DDBAC.Net.Swift.BACSwiftStatement();
            mt940Statement.Load(mt940File);
            foreach (DDBAC.Net.Swift.BACSwiftStatementLine aLine in mt940Statement.StatementLines)
            {
                Statement statement = new Statement();
                Statements.Add(statement);
                Assign(statement, aLine, false);
            }

            // Lines from an interim report at this fixed path, when a file exists there, go into
            // NonBookedStatements and get Assign's non-booked entry-date handling;
            // TotalClosingBalanceAmount is not updated here.
            string mt942File = "D:\\MT942.txt";
            if (System.IO.File.Exists(mt942File))
            {
                DDBAC.Net.Swift.BACSwiftInterimTransactionReport mt942Report = new DDBAC.Net.Swift.BACSwiftInterimTransactionReport();
                mt942Report.Load(mt942File);
                foreach (DDBAC.Net.Swift.BACSwiftStatementLine aLine in mt942Report.StatementLines)
                {
                    Statement statement = new Statement();
                    NonBookedStatements.Add(statement);
                    Assign(statement, aLine, true);
                }
            }

            return true;
        }
    }
}
