/*
 * Standing order for COM. It restates each IOrder member with new so they appear in this vtable.
 * It then adds OrderId, ExecutionDay, first and last execution dates, a period length with its
 * time unit, and Descriptor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("CA0C8A49-7471-4B94-A3AC-F0FAFC23BFC4"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStandingOrder : IOrder, IBaseObject
    {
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

        int ExecutionDay { get; set; }

        /// <summary>
        /// The first and last execution dates are strings, not DateTime as in IScheduledOrder.
        /// Their format is therefore set by the implementation, and no DATE conversion takes place.
        /// </summary>
        string FirstExecutionDate { get; set; }

        string LastExecutionDate { get; set; }

        int PeriodLen { get; set; }

        string TimeUnit { get; set; }

        string Descriptor { get; set; }
    }
}
