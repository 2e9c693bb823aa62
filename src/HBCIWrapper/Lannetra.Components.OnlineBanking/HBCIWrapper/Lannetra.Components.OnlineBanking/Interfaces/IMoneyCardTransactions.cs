/*
 * Indexed COM collection of MoneyCardTransaction items. A client reads Count, then fetches each
 * item by index with GetMoneyCardTransaction. Add accepts only the concrete MoneyCardTransaction
 * class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("77276650-CF3F-426F-9675-0A6263DC2581"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMoneyCardTransactions : IBaseObjects
    {
        int Count { get; }

        void Add(MoneyCardTransaction transaction);

        MoneyCardTransaction GetMoneyCardTransaction(int index);
    }
}
