/*
 * One money card transaction as seen from COM. It offers two CURRENCY amounts, the peer card ID,
 * the raw record string, a sequence number, a MoneyCardTransactionType and a timestamp, all
 * read-only. The timestamp crosses COM as an OLE Automation DATE.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("AE10E08B-EDD4-4DB8-990E-6B3DB6AAEB8B"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMoneyCardTransaction : IBaseObject
    {
        decimal Amount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        decimal NewBalance { [return: MarshalAs(UnmanagedType.Currency)] get; }

        string PeerCardID { get; }

        string Record { get; }

        int SequenceNumber { get; }

        DateTime TimeStamp { get; }

        MoneyCardTransactionType Type { get; }
    }
}
