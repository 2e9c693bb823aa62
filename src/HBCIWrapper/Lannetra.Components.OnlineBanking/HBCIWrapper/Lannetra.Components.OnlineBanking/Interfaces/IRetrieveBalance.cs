/*
 * Balance query for COM clients. Retrieve takes no connection or account of its own, so those come
 * from an earlier SetContext call. Afterwards the caller reads status from HasMessageBeenSent,
 * ResultMessages, WarningMessage, ErrorMessage and ResultCode. The figures come back as CURRENCY
 * amounts, each paired with its own currency string, plus dates for the booked and non-booked
 * balances.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("9C4CA657-9DAB-4BF7-9F3C-4C70CBAD3FC0"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRetrieveBalance : IExecuteOrder
    {
        void SetContext(IConnection connection, IAccount account);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }

        /// <summary>
        /// The parent window is a native handle carried as IntPtr, so it stays pointer-sized in
        /// both 32- and 64-bit processes. A managed exception thrown here reaches COM as a failure
        /// HRESULT, not as a false return.
        /// </summary>
        bool Retrieve(IntPtr parentWindow);

        decimal BalanceAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        string BalanceCurrency { get; }

        DateTime BalanceDate { get; }

        decimal OverdraftAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        string OverdraftCurrency { get; }

        decimal AvailableAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        string AvailableCurrency { get; }

        decimal AlreadyDrawnOnAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        string AlreadyDrawnOnCurrency { get; }

        decimal OverdraftLimitAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        string OverdraftLimitCurrency { get; }

        decimal NonBookedBalanceAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        string NonBookedBalanceCurrency { get; }

        DateTime NonBookedBalanceDate { get; }
    }
}
