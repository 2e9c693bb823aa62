/*
 * Describes a money card to COM clients as one flat set of parameterless getters plus a single
 * Read method. The card's transactions come back as a MoneyCardTransactions collection. Unlike
 * most interfaces here, it does not extend IBaseObject.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("F6D798F7-57A3-4A81-A93B-7B9DA6A4589D"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMoneyCard
    {
        void Read();

        string Bankcode { get; }

        /// <summary>
        /// Currency marshalling sends the decimal as a COM CURRENCY, a 64-bit integer scaled by
        /// 10,000. So 12.3456 crosses as 123456, and only four decimal places survive.
        /// </summary>
        decimal Balance { [return: MarshalAs(UnmanagedType.Currency)] get; }

        string BalanceRecord { get; }

        string CardIdRecord { get; }

        string CardNumber { get; }

        int CardType { get; }

        int CardVersion { get; }

        string Currency { get; }

        DateTime EffectiveDate { get; }

        DateTime ExpiryDate { get; }

        int LastSequenceNumberCharge { get; }

        int LastSequenceNumberPayment { get; }

        decimal MaxAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        decimal MaxTransactionAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        string PurseAccountID { get; }

        string PurseRecord { get; }

        MoneyCardTransactions MoneyCardTransactions { get; }
    }
}
