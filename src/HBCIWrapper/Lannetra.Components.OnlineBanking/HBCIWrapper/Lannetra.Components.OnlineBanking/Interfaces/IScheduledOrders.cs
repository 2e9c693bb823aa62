/*
 * Scheduled-order collection that redeclares Count, GetOrder and Clear from IOrders with new, so
 * they sit in its own vtable. GetOrder returns ScheduledOrder, and Add takes a ScheduledOrder.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("0C4DF7A4-2F7C-455F-B47F-06AB89A7307A"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IScheduledOrders : IOrders, IBaseObjects
    {
        new int Count { get; }

        void Add(ScheduledOrder order);

        new ScheduledOrder GetOrder(int index);

        new void Clear();
    }
}
