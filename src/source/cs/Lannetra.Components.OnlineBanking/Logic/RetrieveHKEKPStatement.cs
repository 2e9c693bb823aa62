/*
 * Fetches a PDF account statement through DDBAC's AcctStatementPDF transaction, in the same order
 * as the other strategies. IsSupported looks for the segment in the bank parameter data,
 * GetParameter caches the support, specific-number and receipt flags, GetOrder builds the request,
 * and EvaluateResult passes the response to StoreOrder. Unlike the HKEKA path, the PDF payload and
 * the receipt code are read as binary data objects, and the receipt code goes into ReceiptCodeData
 * rather than ReceiptCode.
 */
using System;
using System.Text;

namespace Lannetra.Components.OnlineBanking
{
    class RetrieveHKEKPStatement : RetrieveElectronicStatementBase
    {
        internal override bool IsSupported(Account account)
        {
            if (account == null)
                throw new Exception("account should be passed.");

            var segBPD = account.BacAccount.FindOptimalBPDSegment(DDBAC.Net.FinTS.AcctStatementPDF.Parameter.HBCICode);
            if (segBPD == null)
                return false;

            return true;
        }

        internal override ElectronicStatementParameter GetParameter(Account account)
        {
            if (esp != null)
                return esp;

            esp = new ElectronicStatementParameter();
            esp.Supported = false;
            esp.PdfFormat = false;
            esp.MT940Format = false;

            if (IsSupported(account))
            {
                esp.Supported = true;

                var param = new DDBAC.Net.FinTS.AcctStatementPDF.Parameter(account.BacAccount.FindOptimalBPDSegment(DDBAC.Net.FinTS.AcctStatementPDF.Parameter.HBCICode));

                // SpecificStatementSupported becomes true only when the bank sends the flag as
                // true.
                if (param.AcctStatementPDF_Param.AcctStatementNo_Allowed.HasValue)
                {
                    if (param.AcctStatementPDF_Param.AcctStatementNo_Allowed.Value)
                        esp.SpecificStatementSupported = true;  
                }

                if (param.AcctStatementPDF_Param.ReceiptRequired.HasValue)
                    esp.ReceiptRequired = (param.AcctStatementPDF_Param.ReceiptRequired.Value);

                // Only PDF is offered, so MT940Format stays false.
                esp.PdfFormat = true;
            }

            return esp;
        }

        internal override DDBAC.Net.BACTransactionBase GetOrder(Account account)
        {
             // No format is set on this request; StoreOrder always records FormatPDF.
             var geschaeftsVorfall = new DDBAC.Net.FinTS.AcctStatementPDF(account.BacAccount);
            
            if (this.ElectronicStatement != null)
            {
                // Number and year go into the request only when a year is set. A statement with
                // year 0 asks for no specific statement, and its number is ignored.
                if (this.ElectronicStatement.StatementYear != 0)
                {
                    geschaeftsVorfall.AcctStatementNo = this.ElectronicStatement.StatementNumber;
                    geschaeftsVorfall.Year = this.ElectronicStatement.StatementYear;
                }
            }

            order = geschaeftsVorfall;
            return geschaeftsVorfall;
        }

        internal override bool EvaluateResult()
        {
            bool result = false;

            var gvOrder = (DDBAC.Net.FinTS.AcctStatementPDF)order;
            if (gvOrder.getResponse != null)
            {
                var hiekpResult = gvOrder.getResponse;
                result = StoreOrder(hiekpResult, esp.ReceiptRequired);
            }

            return result;
        }

        /// <summary>
        /// Diese Methode legt die Antwort auf in "elektronischen Kontoauszug" Ojekt..
        /// </summary>
        internal bool StoreOrder(DDBAC.Net.FinTS.AcctStatementPDF.Response hiekpResult, bool ReceiptRequired)
        {
            this.ElectronicStatement.Loaded = true;
            // The format is fixed to PDF before any response field is read.
            this.ElectronicStatement.StatementFormat = ElectronicStatementFormat.FormatPDF;

            // The reporting period fills the opening and closing dates; fields the bank leaves out
            // keep their earlier values.
            if (hiekpResult.Berichtszeitraum.Start_Date != null)
                this.ElectronicStatement.OpeningBalanceDate = hiekpResult.Berichtszeitraum.Start_Date.Value;

            if (hiekpResult.Berichtszeitraum.End_Date != null)
                this.ElectronicStatement.ClosingBalanceDate = hiekpResult.Berichtszeitraum.End_Date.Value;

            if (hiekpResult.AcctStatementNo != null)
                this.ElectronicStatement.StatementNumber = hiekpResult.AcctStatementNo.Value;

            if (hiekpResult.Year != null)
                this.ElectronicStatement.StatementYear = hiekpResult.Year.Value;

            if (hiekpResult.BookedTrans.ToString() != null)
            {
                byte[] base64_reportPDF = null;
                // GetData copies the payload into a byte array. The bytes are then read as UTF-8
                // text and Base64-decoded.
                hiekpResult.BookedTrans.GetData(out base64_reportPDF);
                try
                {
                    string base64_string = Encoding.UTF8.GetString(base64_reportPDF);
                    this.ElectronicStatement.PdfData = Convert.FromBase64String(base64_string);
                }
                catch (System.FormatException)
                {
                    // If the text is not valid Base64, the raw bytes are kept as they came, so
                    // PdfData holds either decoded or raw content.
                    this.ElectronicStatement.PdfData = base64_reportPDF;
                }                
            }

            if (ReceiptRequired)
            {
                // A code is stored only when receipts are required and the response holds a
                // non-empty code.
                if (hiekpResult.ReceiptCode != null)
                {
                    if (!String.IsNullOrEmpty(hiekpResult.ReceiptCode.ToString()))
                    {
                        byte[] quittungscode_bin;
                        (hiekpResult.ReceiptCode as DDBAC.Net.BACDataObject).GetData(out quittungscode_bin);
                        this.ElectronicStatement.ReceiptCodeData = quittungscode_bin;
                    }
                }
            }

            return true;
        }
    }
}
