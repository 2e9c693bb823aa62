/*
 * Indexed COM collection of Order objects. It offers Count, lookup by position through GetOrder,
 * Add for the concrete Order class, and Clear to empty it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("7FB600E5-CD66-4C6C-A611-87A21D3B084B"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOrders : IBaseObjects
    {
        int Count { get; }

        void Add(Order order);

        Order GetOrder(int index);

        void Clear();
    }
}
