/*
 * Fetches a statement as PDF through the DDBAC DKKKA transaction. Support depends only on whether
 * the account's bank parameter data holds a DKKKA segment. GetParameter builds and caches the
 * parameter object, GetOrder builds the request from the account number and the statement's Id,
 * and EvaluateResult passes the response to StoreOrder, which fills the shared
 * ElectronicStatement. GetParameter must run before EvaluateResult, because the receipt flag is
 * read from the cached parameters.
 */
using System;

namespace Lannetra.Components.OnlineBanking
{
    class RetrieveDKKKAStatement : RetrieveElectronicStatementBase
    {
        internal override bool IsSupported(Account account)
        {
            if (account == null)
                throw new Exception("account should be passed.");

            var segBPD = account.BacAccount.FindOptimalBPDSegment(DDBAC.Net.FinTS.DKKKA.Parameter.HBCICode);
            if (segBPD == null)
                return false;

            return true;
        }

        internal override ElectronicStatementParameter GetParameter(Account account)
        {
            // Parameters are built once per instance; later calls return the cached object even if
            // a different account is passed.
            if (esp != null)
                return esp;

            esp = new ElectronicStatementParameter();
            esp.Supported = false;
            esp.PdfFormat = false;
            esp.MT940Format = false;
            esp.SpecificStatementSupported = false;

            if (IsSupported(account))
            {
                esp.Supported = true;

                var param = new DDBAC.Net.FinTS.DKKKA.Parameter(account.BacAccount.FindOptimalBPDSegment(DDBAC.Net.FinTS.DKKKA.Parameter.HBCICode));

                // QuittierungBenoetigt is nullable; when the bank leaves it out, ReceiptRequired
                // stays false.
                if (param.Param.QuittierungBenoetigt != null)
                    esp.ReceiptRequired = param.Param.QuittierungBenoetigt.Value;

                // Only PDF is flagged here, so MT940Format and SpecificStatementSupported stay
                // false.
                esp.PdfFormat = true;
            }

            return esp;
        }

        internal override DDBAC.Net.BACTransactionBase GetOrder(Account account)
        {
            var geschaeftsVorfall = new DDBAC.Net.FinTS.DKKKA(account.BacAccount);
            geschaeftsVorfall.InsertOrderingAccount(account.BacAccount);

            geschaeftsVorfall.Kreditkartennummer = account.BacAccount.AccountNumber;
            geschaeftsVorfall.Abrechnungskennzeichen = this.ElectronicStatement.Id;

            // HIKKAS and HIKKAE => Statement Type
            if (this.ElectronicStatement.StatementFormat == ElectronicStatementFormat.FormatNotSpecified)
            {
                this.ElectronicStatement.StatementFormat = this.Format;
            }

            order = geschaeftsVorfall;
            return geschaeftsVorfall;
        }

        internal override bool EvaluateResult()
        {
            bool result = false;

            // GetOrder must have run on this instance, since order is set only there.
            var gvOrder = (DDBAC.Net.FinTS.DKKKA)order;
            if (gvOrder.getResponse != null)
            {
                var dkkkaResult = gvOrder.getResponse;
                // esp comes from GetParameter, which Retrieve calls before building the order.
                result = StoreOrder(dkkkaResult, esp.ReceiptRequired);
            }

            return result;
        }

        /// <summary>
        /// Diese Methode legt die Antwort auf in "elektronischen Kontoauszug" Ojekt..
        /// </summary>
        internal bool StoreOrder(DDBAC.Net.FinTS.DKKKA.Response aDKKKA, bool ReceiptRequired)
        {
            this.ElectronicStatement.Loaded = true;
            // The stored format is always PDF, whatever format was requested.
            this.ElectronicStatement.StatementFormat = ElectronicStatementFormat.FormatPDF;

            // These dates arrive as strings; DateTime.Parse reads them with the current culture
            // and throws FormatException on text it cannot read.
            if (!String.IsNullOrEmpty(aDKKKA.Anfangssaldo.Datum))
                this.ElectronicStatement.OpeningBalanceDate = DateTime.Parse(aDKKKA.Anfangssaldo.Datum);

            if (!String.IsNullOrEmpty(aDKKKA.Abrechnungssaldo.Datum))
                this.ElectronicStatement.ClosingBalanceDate = DateTime.Parse(aDKKKA.Abrechnungssaldo.Datum);

            // No number or year is read from this response, so both are set to 0; the HKEKA and
            // HKEKP orders treat a year of 0 as a request for no specific statement.
            this.ElectronicStatement.StatementNumber = 0;
            this.ElectronicStatement.StatementYear = 0;

            // handle PDF
            String reportPDF = aDKKKA.Kreditkartenabrechnung;
            // Utilities.StringToByteArray turns the string into the PDF bytes; when the response
            // has no PDF string, PdfData keeps its previous value.
            if (reportPDF != null)
                this.ElectronicStatement.PdfData = Utilities.StringToByteArray(reportPDF);

            // A code is stored only when receipts are required and the bank sent a non-empty code.
            // SendReceipt later sends it as the referencing order.
            if (ReceiptRequired)
            {
                if (!String.IsNullOrEmpty(aDKKKA.Quittungscode))
                {
                    this.ElectronicStatement.ReceiptCode = aDKKKA.Quittungscode;
                }
            }

            return true;
        }
    }
}
