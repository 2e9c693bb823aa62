/*
 * Submits scheduled orders. GetParameter returns a ScheduledOrderParameter for a given account,
 * and orders go into the ScheduledOrders collection. Send, given only a window handle, works on
 * that collection and on the context from SetContext.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("E1CBCD79-F979-4671-AEF4-055DC7413C0C"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISendScheduledOrders : IExecuteOrder
    {
        ScheduledOrderParameter GetParameter(Account account);

        void SetContext(IConnection connection, IAccount account);

        ScheduledOrders ScheduledOrders { get; }

        bool Send(IntPtr parentWindow);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }
    }
}
