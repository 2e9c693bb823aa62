/*
 * Sends a batch of transfers. Send takes only a window handle, so the Orders collection,
 * Descriptor, BreakDownMultipleBooking, PaymentType and the SetContext connection and account must
 * all be in place first. The outcome is read from the status getters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("9CBB3013-9F25-40DB-8A21-8265A5BAE881"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISendRemittance : IExecuteOrder
    {
        void SetContext(IConnection connection, IAccount account);

        Orders Orders { get; }

        string Descriptor { get; set; }

        bool BreakDownMultipleBooking { get; set; }

        TransactionType PaymentType { get; set; }

        bool Send(IntPtr parentWindow);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }
    }
}
