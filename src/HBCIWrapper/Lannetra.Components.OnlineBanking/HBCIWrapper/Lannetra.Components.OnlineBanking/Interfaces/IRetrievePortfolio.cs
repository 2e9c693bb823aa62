/*
 * Portfolio retrieval for COM clients. SetContext supplies the connection and account, and
 * Retrieve runs with a parent window handle. The result is read from header getters (final value
 * and its currency code, page number, references, safekeeping account and statement period) and
 * from the HoldingEntries collection. StatementPeriod is a single DateTime, not a range.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("3A78E5D1-545F-4573-9847-102F442A7FB4"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRetrievePortfolio : IExecuteOrder
    {
        decimal FinalValueAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        string FinalValueCurrencyCode { get; }

        string PageNumber { get; }

        string RelatedReference { get; }

        string SafekeepingAccount { get; }

        DateTime StatementPeriod { get; }

        string TransactionReferenceNumber { get; }

        void SetContext(IConnection connection, IAccount account);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }

        bool Retrieve(IntPtr parentWindow);

        HoldingEntries HoldingEntries { get; }
    }
}
