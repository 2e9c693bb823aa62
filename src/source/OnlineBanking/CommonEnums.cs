using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Enumeration of different DirectDebit methods
    /// </summary>
    [ComVisible(true), Guid("D97D7B64-54CD-4111-9BFD-7F63824EAF08")]
    public enum DirectDebitMode
    {
        /// <summary>
        /// Combines several direct debits
        /// </summary>
        B2BMultipleMode,
        /// <summary>
        /// Combines several direct debits
        /// </summary>
        BaseMultipleMode,
        /// <summary>
        /// Direct debit withdraw 
        /// </summary>
        B2BSingleMode,
        /// <summary>
        /// Single direct debits retrieval
        /// </summary>
        BaseSingleMode
    };

    /// <summary>
    /// Enumeration for the different account types
    /// </summary>
    [ComVisible(true), Guid("3FBC63BE-751E-46A0-A470-C7A9783A99D8")]
    public enum AccountType
    {
        /// <summary>
        /// The numbers are fixed because Account.Type casts the library value straight to this
        /// enum. Renumbering changes what callers see for the same account.
        /// </summary>
        InvalidType = 0,
        Unknown = 1,
        Bank = 2,
        Saving = 3,
        FixedDeposit = 4,
        Portfolio = 5,
        Loan = 6,
        CreditCard = 7,
        FundPortfolio = 8,
        BuildingSaving = 9,
        Insurance = 10,
        Other = 11
    }

    /// <summary>
    /// Enumeration for the different statement formats
    /// </summary>
    [ComVisible(true), Guid("DECB6C31-0D52-451A-9883-363F079A5CDC")]
    public enum ElectronicStatementFormat
    {
        /// <summary>
        /// No explicit values, so these are 0 to 3 in declaration order. ElectronicStatement casts
        /// to and from the library format enum by number, so the order must not change.
        /// </summary>
        FormatNotSpecified,
        FormatMT940,
        FormatISO8583,
        FormatPDF
    }

    /// <summary>
    /// FinTS statement format codes
    /// </summary>
    public enum StatementFormats
    {
        /// <summary>
        /// Explicit codes. There is no member for 2.
        /// </summary>
        Mt940 = 1,
        Pdf = 3
    }
}
