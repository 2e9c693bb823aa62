/*
 * Transfer submission where the operation holds its own order list. AddOrder takes no argument and
 * returns a TransferOrder for the caller to fill in. Clear empties the list, and Count with
 * GetOrder reads it back. Send transmits with the parent window handle. IsSupported and
 * SupportsHKUMB test an account passed directly.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("F2CF68DC-AC2D-4E9F-BE70-9C037234D024"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISendTransferRemittance : IExecuteOrder
    {
        void SetContext(IConnection connection, IAccount account);

        TransferOrder AddOrder();

        void Clear();

        int Count { get; }

        TransferOrder GetOrder(int index);

        bool IsSupported(Account account);

        bool SupportsHKUMB(Account account);

        bool Send(IntPtr parentWindow);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }
    }
}
