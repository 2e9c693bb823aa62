/*
 * One read-only statement line. It carries entry and validity dates, memo and payee, amount and
 * original amount, SEPA fields such as end-to-end ID, mandate reference and creditor ID, customer
 * and institution references, business transaction code and text, counterparty IBAN and BIC, and
 * the statement number.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("FB39F685-DDCD-4507-904B-75D70A88973D"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStatement : IBaseObject
    {
        DateTime EntryDate { get; }

        DateTime ValidityDate { get; }

        string Memo { get; }

        string Payee { get; }

        decimal Amount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        decimal OriginalAmount { [return: MarshalAs(UnmanagedType.Currency)] get; }

        /// <summary>
        /// Rate has no Currency marshalling, so it crosses as a 16-byte DECIMAL and keeps its full
        /// scale. A value such as 1.234567 would keep only four decimal places as CURRENCY.
        /// </summary>
        decimal Rate { get; }

        string CurrencyCode { get; }

        string SepaPurpose { get; }

        bool ContainsSepa { get; }

        string EndToEndId { get; }

        string MandateReference { get; }

        string CreditorId { get; }

        string DifferentRecipient { get; }

        string DifferentOriginator { get; }

        string PurposeCode { get; }

        string TransactionType { get; }

        string CustomerReference { get; }

        string InstitutionReference { get; }

        int BusinessTransactionCode { get; }

        string BusinessTransactionText { get; }

        string PrimaNoteNumber { get; }

        string IBAN { get; }

        string BIC { get; }

        string TextKeySupplement { get; }

        string StatementNumber { get; }
    }
}
