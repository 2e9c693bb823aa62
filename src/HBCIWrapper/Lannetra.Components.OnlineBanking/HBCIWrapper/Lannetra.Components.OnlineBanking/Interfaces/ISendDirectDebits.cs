/*
 * Submits direct debits. The caller fills DirectDebitOrders and sets DirectDebitMode,
 * DirectDebitType, ExecutionDate, BreakDownMultipleBooking and Descriptor. The caller then
 * supplies the connection and account through SetContext and calls Send with a parent window
 * handle. IsModeSupported and GetParameter take the account and mode explicitly, so a mode can be
 * checked before it is assigned.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("3C00E335-1C3F-402E-8C1E-6AFB3D9BC451"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISendDirectDebits : IExecuteOrder
    {
        DirectDebitOrders DirectDebitOrders { get; }

        DirectDebitMode DirectDebitMode { get; set; }

        string DirectDebitType { get; set; }

        DateTime ExecutionDate { get; set; }

        bool BreakDownMultipleBooking { get; set; }

        string Descriptor { get; set; }

        bool IsModeSupported(Account account, DirectDebitMode mode);

        DirectDebitParameter GetParameter(Account account, DirectDebitMode mode);

        void SetContext(IConnection connection, IAccount account);

        bool Send(IntPtr parentWindow);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }
    }
}
