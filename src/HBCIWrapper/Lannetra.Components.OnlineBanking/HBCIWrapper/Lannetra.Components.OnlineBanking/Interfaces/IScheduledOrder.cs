/*
 * Scheduled payment order for COM. It restates every IOrder member with new and adds OrderId,
 * ExecutionDate and Descriptor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("53027C80-FF95-4ECF-88DD-8DCAA1C00694"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IScheduledOrder : IOrder, IBaseObject
    {
        /// <summary>
        /// A COM vtable holds only an interface's own members, not inherited ones. The IOrder
        /// members are therefore redeclared here to be callable through this interface, and
        /// reordering them moves their slots.
        /// </summary>
        new string Name { get; set; }

        new string Iban { get; set; }

        new string Bic { get; set; }

        new decimal Amount { [return: MarshalAs(UnmanagedType.Currency)] get; [param: MarshalAs(UnmanagedType.Currency)] set; }

        new string Currency { get; set; }

        new string EndToEndId { get; set; }

        new string Purpose { get; set; }

        new string PurposeCode { get; set; }

        new bool Accepted { get; }

        new OrderState State { get; set; }

        string OrderId { get; set; }

        DateTime ExecutionDate { get; set; }

        string Descriptor { get; set; }
    }
}
