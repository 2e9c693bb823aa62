/*
 * Standing-order collection that redeclares Count, GetOrder and Clear from IOrders with new so
 * they exist in its own vtable. GetOrder returns StandingOrder, and Add takes one.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("562D50ED-DEDA-4CB3-A7EE-865004F6642D"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStandingOrders : IOrders, IBaseObjects
    {
        new int Count { get; }

        void Add(StandingOrder order);

        new StandingOrder GetOrder(int index);

        new void Clear();
    }
}
