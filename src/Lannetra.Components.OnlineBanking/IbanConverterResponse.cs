/*
 * Carries the result of one IBAN converter call as plain COM-readable properties; the values
 * arrive through internal setters, as IbanConverter.ConvertResponse does by copying each field of
 * the library response and casting its status onto IbanConverterStatus.
 */
using System;
using System.Runtime.InteropServices;

using DDBAC.Net.IbanKonverter;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// class for providing details of a response from the Iban converter
    /// </summary>
    [ComVisible(true)]
    [Guid("7B9380F8-EF33-466F-9C80-FB6029008D1B")]
    [ProgId("OnlineBanking.IbanConverterResponse")]
    public class IbanConverterResponse : IIbanConverterResponse
    {
        #region Properties

        public string Iban { get; internal set; }

        public string Bic { get; internal set; }

        public string BankCode { get; internal set; }

        public string AccountNumber { get; internal set; }

        /// <summary>
        /// Filled by a direct cast of the library's status value.
        /// </summary>
        public IbanConverterStatus Status { get; internal set; }

        public bool Success { get; internal set; }

        public string StatusMessage { get; internal set; }

        #endregion

    }
}
