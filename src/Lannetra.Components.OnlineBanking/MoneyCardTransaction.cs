using System;
using System.Runtime.InteropServices;

using DDBAC.Net.GK;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Class including all neccessary information for a money card transaction
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("2717B719-5B4A-482B-B5E5-520D19B8DDAC")]
    [ProgId("OnlineBanking.MoneyCardTransaction")]
    public class MoneyCardTransaction : OnlineBanking.BaseObject, IMoneyCardTransaction
    {
        #region Public Properties

        /// <summary>
        /// Property of amount
        /// </summary>
        public decimal Amount { get; internal set; }

        /// <summary>
        /// Property of new balance
        /// </summary>
        public decimal NewBalance { get; internal set; }

        /// <summary>
        /// Property of peer card id
        /// </summary>
        public string PeerCardID { get; internal set; }

        /// <summary>
        /// Property of record
        /// </summary>
        public string Record { get; internal set; }

        /// <summary>
        /// Property of sequence number
        /// </summary>
        public int SequenceNumber { get; internal set; }

        /// <summary>
        /// Property of time stamp
        /// </summary>
        public DateTime TimeStamp { get; internal set; }

        /// <summary>
        /// Property of money card transaction type
        /// </summary>
        public MoneyCardTransactionType Type { get; internal set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Copies every field. The Type cast assumes MoneyCardTransactionType matches the library
        /// type numerically.
        /// </summary>
        internal void Assign(GKTransaction txn)
        {
            this.Amount = txn.Amount;
            this.NewBalance = txn.NewBalance;
            this.PeerCardID = txn.PeerCardID;
            this.Record = txn.Record;
            this.SequenceNumber = txn.SequenceNumber;
            this.TimeStamp = txn.TimeStamp;
            this.Type = (MoneyCardTransactionType)txn.Type;
        }
        #endregion
    }
}
