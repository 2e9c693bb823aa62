using System;
using System.Runtime.InteropServices;
using DDBAC.Net.GK;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// The class provides functionality for reading money cards
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5206A1D9-08F2-47CE-878D-1B03B4895423")]
    [ProgId("OnlineBanking.MoneyCard")]
    public class MoneyCard : IMoneyCard
    {
        #region Private Fields

        /// <summary>
        /// One reader per instance, reused by every Read.
        /// </summary>
        private GKReader reader = new GKReader();
        private MoneyCardTransactions transactions = new MoneyCardTransactions();
        #endregion

        #region Public Methods

        /// <summary>
        /// Method for reading money card data
        /// </summary>
        public void Read()
        {
            // If Select throws, the previous property values and transactions remain unchanged,
            // because nothing has been copied yet.
            reader.Select();

            this.Bankcode = reader.BankCode;
            this.Balance = reader.Balance;
            this.BalanceRecord = reader.BalanceRecord;
            this.CardIdRecord = reader.CardIdRecord;
            this.CardNumber = reader.CardNumber;
            // The library card type is exposed as a plain int for COM clients.
            this.CardType = (int)reader.CardType;
            this.CardVersion = reader.CardVersion;
            this.Currency = reader.Currency;
            this.EffectiveDate = reader.EffectiveDate;
            this.ExpiryDate = reader.ExpiryDate;
            this.LastSequenceNumberCharge = reader.LastSequenceNumberCharge;
            this.LastSequenceNumberPayment = reader.LastSequenceNumberPayment;
            this.MaxAmount = reader.MaxAmount;
            this.MaxTransactionAmount = reader.MaxTransactionAmount;
            this.PurseAccountID = reader.PurseAccountID;
            this.PurseRecord = reader.PurseRecord;

            // Cleared before refilling, so a repeated Read does not keep transactions from an
            // earlier card. The collection instance stays the same, so earlier references see the
            // new content.
            this.transactions.Clear();

            // Each library transaction is copied into a COM-visible wrapper; no library object is
            // exposed.
            foreach (GKTransaction txn in this.reader.Transactions)
            {
                MoneyCardTransaction moneyCardTransaction = new MoneyCardTransaction();
                moneyCardTransaction.Assign(txn);
                transactions.Add(moneyCardTransaction);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Property of money card bankcode
        /// </summary>
        public string Bankcode { get; internal set; }

        /// <summary>
        /// Property of money card balance
        /// </summary>
        public decimal Balance { [return: MarshalAs(UnmanagedType.Currency)] get; internal set; }

        /// <summary>
        /// Property of money card balance record
        /// </summary>
        public string BalanceRecord { get; internal set; }

        /// <summary>
        /// Property of money card.s card id record
        /// </summary>
        public string CardIdRecord { get; internal set; }

        /// <summary>
        /// Property of money card card number
        /// </summary>
        public string CardNumber { get; internal set; }

        /// <summary>
        /// Property of money card card type
        /// </summary>
        public int CardType { get; internal set; }

        /// <summary>
        /// Property of money card card version
        /// </summary>
        public int CardVersion { get; internal set; }

        /// <summary>
        /// Property of money card currency
        /// </summary>
        public string Currency { get; internal set; }

        /// <summary>
        /// Property of money card effective date
        /// </summary>
        public DateTime EffectiveDate { get; internal set; }

        /// <summary>
        /// Property of money card expiry date
        /// </summary>
        public DateTime ExpiryDate { get; internal set; }

        /// <summary>
        /// Property of money card last sequence number charge
        /// </summary>
        public int LastSequenceNumberCharge { get; internal set; }

        /// <summary>
        /// Property of money card last sequence number payment
        /// </summary>
        public int LastSequenceNumberPayment { get; internal set; }

        /// <summary>
        /// Property of money card maximum amount
        /// </summary>
        public decimal MaxAmount { [return: MarshalAs(UnmanagedType.Currency)] get; internal set; }

        /// <summary>
        /// Property of money card maximum transaction amount
        /// </summary>
        public decimal MaxTransactionAmount { [return: MarshalAs(UnmanagedType.Currency)] get; internal set; }

        /// <summary>
        /// Property of money card purse account id
        /// </summary>
        public string PurseAccountID { get; internal set; }

        /// <summary>
        /// Property of money card purse account record
        /// </summary>
        public string PurseRecord { get; internal set; }

        /// <summary>
        /// Property of money card transactions
        /// </summary>
        public MoneyCardTransactions MoneyCardTransactions
        {
            // Returns the live collection that Read refills, not a copy.
            get { return this.transactions; }
        }
        #endregion
    }
}
