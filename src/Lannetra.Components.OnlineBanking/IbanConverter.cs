using System;
using System.Runtime.InteropServices;

using DDBAC.Net.IbanKonverter;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// class for the IbanConverter
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("70C4CD12-552E-4160-A3A2-128E038ECA3F")]
    [ProgId("OnlineBanking.IbanConverter")]
    public class IbanConverter : IIbanConverter
    {
        #region Fields

        /// <summary>
        /// Each instance owns one converter, and every method below delegates to it.
        /// </summary>
        private IBACIbanKonverter converter = new BACIbanKonverter();

        #endregion

        #region Public Methodes

        /// <summary>
        /// Checks if the Iban is correct
        /// </summary>
        /// <param name="iban">The iban to check</param>
        /// <returns>The status of the check</returns>
        public IbanConverterStatus CheckIban(string iban)
        {
            // The cast relies on IbanConverterStatus using the same numeric values as the library
            // status. An undefined value still casts without error.
            return (IbanConverterStatus)converter.CheckIban(iban);
        }

        /// <summary>
        /// Retrieves a bankcode an account number from a iban
        /// </summary>
        /// <param name="iban">iban without the country code</param>
        /// <returns>IbanConverterResponse includes bankcode and account number if sucessfull</returns>
        public IbanConverterResponse RetrieveAccountNumberAndBankCode(string iban)
        {
            IBACIbanKonverterResponse response = converter.RetrieveAccountNumberAndBankCode(iban);
            return ConvertResponse(response);
        }

        /// <summary>
        /// Retrieves the bic for a given bankcode
        /// </summary>
        /// <param name="bankcode">bankcode to get the bic for</param>
        /// <returns>IbanConverterResponse includes the bic if sucessfull</returns>
        public IbanConverterResponse RetrieveBicForBankCode(string bankcode)
        {
            IBACIbanKonverterResponse response = converter.RetrieveBicForBankCode(bankcode);
            return ConvertResponse(response);
        }

        /// <summary>
        /// retrieves the bic for a given iban
        /// </summary>
        /// <param name="iban">iban</param>
        /// <returns>IbanConverterResponse includes the bic if sucessful</returns>
        public IbanConverterResponse RetrieveBicForIban(string iban)
        {
            IBACIbanKonverterResponse response = converter.RetrieveBicForIban(iban);
            return ConvertResponse(response);
        }

        /// <summary>
        /// retrieves the iban and the bic for a given bankcode and account number
        /// </summary>
        /// <param name="bankcode">bankcode</param>
        /// <param name="accountnumber">accountnumber</param>
        /// <param name="checkSumMethod">checkSumMethod</param>
        /// <returns>IbanConverterResponse includes the iban and bic if sucessful</returns>
        public IbanConverterResponse RetrieveIbanAndBic(string bankcode, string accountnumber, string checkSumMethod)
        {
            // checkSumMethod is passed through unchanged; no validation happens here.
            IBACIbanKonverterResponse response = converter.RetrieveIbanAndBic(bankcode, accountnumber, checkSumMethod);
            return ConvertResponse(response);
        }

        #endregion

        #region Privates

        /// <summary>
        /// Copies every field into a COM-visible object, so callers never receive the library type.
        /// A null response throws NullReferenceException when its first member is read.
        /// </summary>
        private IbanConverterResponse ConvertResponse(IBACIbanKonverterResponse response)
        {
            return new IbanConverterResponse()
            {
                AccountNumber = response.AccountNumber,
                BankCode = response.BankCode,
                Bic = response.Bic,
                Iban = response.Iban,
                Status = (IbanConverterStatus)response.Status,
                StatusMessage = response.StatusMessage,
                Success = response.Success
            };
        }

        #endregion
    }
}
