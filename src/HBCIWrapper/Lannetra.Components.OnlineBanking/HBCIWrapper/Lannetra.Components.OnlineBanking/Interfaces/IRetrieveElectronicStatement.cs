/*
 * Fetches a single electronic statement and acknowledges it. After SetContext, both Retrieve and
 * SendReceipt take the parent window handle and the ElectronicStatement to act on. GetParameter
 * takes an Account directly and returns its settings. The outcome of each call is read from the
 * status getters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("7222854D-2E93-4712-8034-0CF8381FD610"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRetrieveElectronicStatement : IExecuteOrder
    {
        void SetContext(IConnection connection, IAccount account);

        bool Retrieve(IntPtr parentWindow, ElectronicStatement electronicStatement);

        bool SendReceipt(IntPtr parentWindow, ElectronicStatement electronicStatement);

        ElectronicStatementParameter GetParameter(Account account);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }
    }
}
