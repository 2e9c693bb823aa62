using System;
using System.Runtime.InteropServices;
namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// All transactions a money card has processed
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("F5DB52AF-F5FF-4C7D-A60C-D01675DB884A")]
    [ProgId("OnlineBanking.MoneyCardTransactions")]
    public class MoneyCardTransactions : BaseObjects, IMoneyCardTransactions
    {
        /// <summary>
        /// collection of all requested money card transactions
        /// </summary>
        internal MoneyCardTransactions() { }

        /// <summary>
        /// add a money card transaction to collection
        /// </summary>
        /// <param name="transaction">money card transaction to add</param>
        public void Add(MoneyCardTransaction transaction) { base.Add(transaction); }

        /// <summary>
        /// gets a specified money card transaction
        /// </summary>
        /// <param name="index"></param>
        /// <returns>wanted money card transaction</returns>
        public MoneyCardTransaction GetMoneyCardTransaction(int index)
        {
            // The constructor is internal, so only this assembly creates the list. Items added
            // through Add are MoneyCardTransaction, which keeps this cast valid.
            return (MoneyCardTransaction)base.GetItem(index);
        }
    }
}
