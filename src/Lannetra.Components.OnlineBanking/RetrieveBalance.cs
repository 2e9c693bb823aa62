using System;
using System.Runtime.InteropServices;

using DDBAC.Net.FinTS;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Class for retrieving the balance of an account
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.RetrieveBalance")]
    [Guid("BB2CF2E6-9A3B-42AC-9C28-F9FFE6089B69")]
    public class RetrieveBalance : ExecuteOrder, IRetrieveBalance
    {
        /// <summary>
        /// Gets the balance amount.
        /// </summary>
        /// <value>
        /// 
        /// The balance amount.
        /// 
        /// </value>
        public decimal BalanceAmount { get; private set; }

        /// <summary>
        /// Gets the balance currency.
        /// </summary>
        /// <value>
        /// 
        /// The balance currency.
        /// 
        /// </value>
        public string BalanceCurrency { get; private set; }

        /// <summary>
        /// Gets the balance date.
        /// </summary>
        /// <value>
        /// 
        /// The balance date.
        /// 
        /// </value>
        public DateTime BalanceDate { get; private set; }

        /// <summary>
        /// Gets the overdraft amount.
        /// </summary>
        /// <value>
        /// 
        /// The overdraft amount.
        /// 
        /// </value>
        public decimal OverdraftAmount { get; private set; }

        /// <summary>
        /// Gets the overdraft currency.
        /// </summary>
        /// <value>
        /// 
        /// The overdraft currency.
        /// 
        /// </value>
        public string OverdraftCurrency { get; private set; }

        /// <summary>
        /// Gets the available amount.
        /// </summary>
        /// <value>
        /// 
        /// The available amount.
        /// 
        /// </value>
        public decimal AvailableAmount { get; private set; }

        /// <summary>
        /// Gets the available currency.
        /// </summary>
        /// <value>
        /// 
        /// The available currency.
        /// 
        /// </value>
        public string AvailableCurrency { get; private set; }

        /// <summary>
        /// Gets the already drawn on amount.
        /// </summary>
        /// <value>
        /// 
        /// The already drawn on amount.
        /// 
        /// </value>
        public decimal AlreadyDrawnOnAmount { get; private set; }

        /// <summary>
        /// Gets the already drawn on currency.
        /// </summary>
        /// <value>
        /// 
        /// The already drawn on currency.
        /// 
        /// </value>
        public string AlreadyDrawnOnCurrency { get; private set; }

        /// <summary>
        /// Gets the overdraft limit amount.
        /// </summary>
        /// <value>
        /// 
        /// The overdraft limit amount.
        /// 
        /// </value>
        public decimal OverdraftLimitAmount { get; private set; }

        /// <summary>
        /// Gets the overdraft limit currency.
        /// </summary>
        /// <value>
        /// 
        /// The overdraft limit currency.
        /// 
        /// </value>
        public string OverdraftLimitCurrency { get; private set; }

        /// <summary>
        /// Gets the non booked balance amount.
        /// </summary>
        /// <value>
        /// 
        /// The non booked balance amount.
        /// 
        /// </value>
        public decimal NonBookedBalanceAmount { get; private set; }

        /// <summary>
        /// Gets the non booked balance currency.
        /// </summary>
        /// <value>
        /// 
        /// The non booked balance currency.
        /// 
        /// </value>
        public string NonBookedBalanceCurrency { get; private set; }

        /// <summary>
        /// Gets the non booked balance date.
        /// </summary>
        /// <value>
        /// 
        /// The non booked balance date.
        /// 
        /// </value>
        public DateTime NonBookedBalanceDate { get; private set; }

        /// <summary>
        /// Retrieves the account's balance.
        /// </summary>
        /// <param name="parentWindow">The handle to the parent window.</param>
        /// <returns>True, if no error has occurred while processing.</returns>
        public bool Retrieve(IntPtr parentWindow)
        {
            // Messages are not reset here, so repeated calls append to earlier texts unless
            // InitializeMessages is called first.
            var result = false;

            // Determine required account balance business transaction
            // trying to use the legacy way first
            if (Account.BacAccount.FindOptimalBPDSegment(AcctBal.Parameter.HBCICode) != null)
            {
                result = ExecuteStandard(parentWindow);
            }
            // using German extension
            else if (Account.BacAccount.FindOptimalBPDSegment(DKKKS.Parameter.HBCICode) != null)
            {
                result = ExecuteDKKKS(parentWindow);
            }
            // the bank does not support any account balance query
            else
            {
                // Thrown to the caller directly, not stored in ErrorMessage.
                throw new Exception("Der Geschäftsvorfall HKSAL/DKKKS wird nicht unterstützt.");
            }

            return result;
        }

        private bool ExecuteStandard(IntPtr parentWindow)
        {
            var result = false;
            AcctBal transaction = new AcctBal(Account.BacAccount);
            transaction.InsertOrderingAccount(Account.BacAccount);

            transaction.All_Acct = false;

            result = Execute(parentWindow, transaction);

            if (result)
            {
                // Only the first response is used; every path through the loop ends in break.
                foreach (AcctBal.Response response in transaction)
                {
                    // AmountValue is nullable (see the check below), so a missing current amount
                    // throws InvalidOperationException here.
                    this.BalanceAmount = response.Current_ValutaBal.AmountValue.Value;

                    // "D" negates the value, so 150.00 with D gives -150.00. Any other flag,
                    // including null, leaves it positive.
                    if (response.Current_ValutaBal.DebitCreditFlag == "D")
                        this.BalanceAmount = decimal.Negate(this.BalanceAmount);

                    this.BalanceCurrency = response.Current_ValutaBal.AmountCurrency;
                    this.BalanceDate = response.Current_ValutaBal.Date.Value;

                    // Optional amounts are assigned only when present. Otherwise they keep earlier
                    // values on this instance, which are 0 and null on a fresh one.
                    if (response.Overdraft.Value != null)
                    {
                        this.OverdraftAmount = response.Overdraft.Value.Value;
                        this.OverdraftCurrency = response.Overdraft.Currency;
                    }

                    if (response.AvailableFunds.Value != null)
                    {
                        this.AvailableAmount = response.AvailableFunds.Value.Value;
                        this.AvailableCurrency = response.AvailableFunds.Currency;
                    }

                    if (response.AlreadyDrawnOn_Amt.Value != null)
                    {
                        this.AlreadyDrawnOnAmount = response.AlreadyDrawnOn_Amt.Value.Value;
                        this.AlreadyDrawnOnCurrency = response.AlreadyDrawnOn_Amt.Currency;
                    }

                    if (response.OverdraftLim.Value != null)
                    {
                        this.OverdraftLimitAmount = response.OverdraftLim.Value.Value;
                        this.OverdraftLimitCurrency = response.OverdraftLim.Currency;
                    }

                    // The pending balance needs both date and amount. If either is missing, the
                    // NonBooked values stay unchanged.
                    if (response.IncludingPendingTrans_Bal.Date == null) break;
                    if (response.IncludingPendingTrans_Bal.AmountValue == null) break;

                    this.NonBookedBalanceAmount = response.IncludingPendingTrans_Bal.AmountValue.Value;
                    if (response.IncludingPendingTrans_Bal.DebitCreditFlag == "D")
                        this.NonBookedBalanceAmount = decimal.Negate(this.NonBookedBalanceAmount);
                    this.NonBookedBalanceCurrency = response.IncludingPendingTrans_Bal.AmountCurrency;
                    this.NonBookedBalanceDate = response.IncludingPendingTrans_Bal.Date.Value;

                    break;
                }
            }

            return result;
        }

        private bool ExecuteDKKKS(IntPtr parentWindow)
        {
            var result = false;
            DKKKS transaction = new DKKKS(Account.BacAccount);
            transaction.InsertOrderingAccount(Account.BacAccount);
            // The credit card number is taken from the account number.
            transaction.Kreditkartennummer = Account.BacAccount.AccountNumber;

            result = Execute(parentWindow, transaction);

            if (result)
            {
                foreach (DKKKS.Response response in transaction)
                {
                    // Wert is nullable; without a value this throws InvalidOperationException
                    // outside Execute.
                    BalanceAmount = response.Aktuellersaldo.Wert.Value;

                    if (response.Aktuellersaldo.SollHabenKennzeichen == "D")
                        BalanceAmount = decimal.Negate(BalanceAmount);

                    BalanceCurrency = response.Aktuellersaldo.Waehrung;
                    // Today is the fallback when the bank sends no timestamp.
                    BalanceDate = DateTime.Today;

                    if (response.Aktuellersaldo.DateTime.HasValue)
                    {
                        BalanceDate = response.Aktuellersaldo.DateTime.Value;
                    }

                    // This amount is never negated, and its date is always today.
                    if (!response.OffeneAutorisierungen.Wert.HasValue) break;

                    NonBookedBalanceAmount = response.OffeneAutorisierungen.Wert.Value;
                    NonBookedBalanceCurrency = response.OffeneAutorisierungen.Waehrung;
                    NonBookedBalanceDate = DateTime.Today;

                    break;
                }
            }

            return result;
        }
    }
}
