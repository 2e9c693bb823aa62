/*
 * Prepaid mobile top-up. SupportsPrepaid and GetPrepaidProviders query an account passed directly.
 * Send runs after SetContext and takes a PrepaidProvider, a phone number and an amount.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("223F6595-4944-46CE-8083-EEF643BA64A8"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISendPrepaidMobile : IExecuteOrder
    {
        bool SupportsPrepaid(Account account);

        PrepaidProviders GetPrepaidProviders(Account account);

        void SetContext(IConnection connection, IAccount account);

        /// <summary>
        /// The amount crosses as CURRENCY with at most four decimal places. The phone number is a
        /// plain BSTR whose format the signature does not constrain.
        /// </summary>
        bool Send(IntPtr parentWindow, PrepaidProvider provider, string phoneNumber, [MarshalAs(UnmanagedType.Currency)] decimal amount);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }
    }
}
