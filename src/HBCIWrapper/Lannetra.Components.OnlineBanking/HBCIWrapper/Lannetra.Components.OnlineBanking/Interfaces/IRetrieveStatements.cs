/*
 * Account statement retrieval. The capability queries IsSupported, SupportCustomDate and
 * GetEarliestDate take an Account argument, while Retrieve works on the context from SetContext.
 * Booked entries are read from Statements and non-booked ones from NonBookedStatements. Alongside
 * them come opening, closing and total closing balances as CURRENCY, their currency codes and
 * dates, and a HasBalanceInfo flag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("00362ED5-D7AA-4307-A911-BE9B22B81B25"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRetrieveStatements : IExecuteOrder
    {
        void SetContext(IConnection connection, IAccount account);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }

        bool SupportCustomDate(Account account);

        DateTime GetEarliestDate(Account account);

        string StatementsStoragePath { get; set; }

        /// <summary>
        /// PreferCamt and StatementsStoragePath are plain settings with setters, so assign them
        /// before calling Retrieve.
        /// </summary>
        bool PreferCamt { get; set; }

        bool IsSupported(Account account);

        /// <summary>
        /// Both dates must be supplied on every call, whatever dateRange holds, because the
        /// signature has no optional parameters. They cross COM as OLE Automation DATE values.
        /// </summary>
        bool Retrieve(IntPtr parentWindow, bool dateRange, DateTime fromDate, DateTime toDate);

        bool HasBalanceInfo { get; }

        decimal OpeningBalanceAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        decimal ClosingBalanceAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        decimal TotalClosingBalanceAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        string OpeningBalanceCurrencyCode { get; }

        string ClosingBalanceCurrencyCode { get; }

        DateTime OpeningBalanceDate { get; }

        DateTime ClosingBalanceDate { get; }

        string StatementNumber { get; }

        string AccountIdentificationCode { get; }

        Statements Statements { get; }

        Statements NonBookedStatements { get; }
    }
}
