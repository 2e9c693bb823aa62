/*
 * Fetches an account statement through DDBAC's AcctStatement transaction, in MT940 or PDF form.
 * IsSupported checks the account's bank parameter data for the matching segment. GetParameter
 * reads from that segment whether a specific statement number may be requested, whether a receipt
 * is required and which formats are offered, and caches the result. GetOrder asks for the format
 * held in Format and, when the statement carries a year, for a specific number and year.
 * StoreOrder parses MT940 data into balances and Statement lines or stores the PDF bytes. It then
 * fills in the period, number, year and receipt code.
 */
using System;

namespace Lannetra.Components.OnlineBanking
{
    class RetrieveHKEKAStatement : RetrieveElectronicStatementBase
    {
        internal override bool IsSupported(Account account)
        {
            if (account == null)
                throw new Exception("account should be passed.");

            var segBPD = account.BacAccount.FindOptimalBPDSegment(DDBAC.Net.FinTS.AcctStatement.Parameter.HBCICode);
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

                var param = new DDBAC.Net.FinTS.AcctStatement.Parameter(account.BacAccount.FindOptimalBPDSegment(DDBAC.Net.FinTS.AcctStatement.Parameter.HBCICode));

                // SpecificStatementSupported is set only when the flag is present and true;
                // otherwise it keeps its default of false.
                if (param.AcctStatement_Param.AcctStatementNo_Allowed.HasValue)
                {
                    if (param.AcctStatement_Param.AcctStatementNo_Allowed.Value)
                        esp.SpecificStatementSupported = true;  
                }

                if (param.AcctStatement_Param.ReceiptRequired.HasValue)
                    esp.ReceiptRequired = param.AcctStatement_Param.ReceiptRequired.Value;

                foreach (string formatCode in param.AcctStatement_Param.Supported_StatementFormats)
                {
                    // Format codes come as strings and are compared as integers with
                    // StatementFormats. Convert.ToInt32 gives 0 for null and throws
                    // FormatException on non-numeric text. Codes other than MT940 and PDF are
                    // ignored.
                    var format = Convert.ToInt32(formatCode); // or (int)param is not possible.
                    if (format == (int)StatementFormats.Mt940)
                    {
                        esp.MT940Format = true;
                    }

                    if (format == (int)StatementFormats.Pdf)
                    {
                        esp.PdfFormat = true;
                    }
                }                
            }

            return esp;
        }

        internal override DDBAC.Net.BACTransactionBase GetOrder(Account account)
        {
            var geschaeftsVorfall = new DDBAC.Net.FinTS.AcctStatement(account.BacAccount);
            geschaeftsVorfall.InsertOrderingAccount(account.BacAccount);

            // Format is cast straight to the request's format code, and StoreOrder casts the
            // returned code back the same way, so ElectronicStatementFormat values must line up
            // with those codes.
            geschaeftsVorfall.AcctStatement_Format = (int)Format;
            
            if (this.ElectronicStatement != null)
            {
                // A year of 0 means no specific statement is asked for. Number and year are sent
                // only together, so a StatementNumber without a year is ignored.
                if(this.ElectronicStatement.StatementYear != 0)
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

            // order must hold the AcctStatement built by GetOrder on this same instance.
            var gvOrder = (DDBAC.Net.FinTS.AcctStatement)order;
            if (gvOrder.getResponse != null)
            {
                var hiekaResult = gvOrder.getResponse;
                result = StoreOrder(hiekaResult, esp.ReceiptRequired);
            }

            return result;
        }

        /// <summary>
        /// Diese Methode legt die Antwort auf in "elektronischen Kontoauszug" Ojekt..
        /// </summary>
        internal bool StoreOrder(DDBAC.Net.FinTS.AcctStatement.Response hiekaResult, bool ReceiptRequired)
        {
            // BookedTrans carries the payload for both formats as a hex string, which
            // HexStringToBytes decodes.
            string acctStatementData = hiekaResult.BookedTrans;
            // The format the bank returned overrides the requested one before the branch below.
            this.ElectronicStatement.StatementFormat = (ElectronicStatementFormat)hiekaResult.AcctStatement_Format.Value;
            if (hiekaResult.AcctStatement_Format.Value == (uint)StatementFormats.Mt940) 
            {
                this.ElectronicStatement.Loaded = true;

                var statement = new DDBAC.Net.Swift.BACSwiftStatement();
                // The balances come from the parsed MT940 data, while the advertising and info
                // texts come from the response segment itself.
                statement.Load(DDBAC.Net.Tools.HexStringToBytes(acctStatementData));

                this.ElectronicStatement.OpeningBalanceCurrencyCode = statement.OpeningBalanceCurrencyCode;
                this.ElectronicStatement.OpeningBalanceDate = statement.OpeningBalanceDate;
                this.ElectronicStatement.OpeningBalanceAmount = statement.OpeningBalanceAmount;
                this.ElectronicStatement.ClosingBalanceDate = statement.ClosingBalanceDate;
                this.ElectronicStatement.ClosingBalanceAmount = statement.ClosingBalanceAmount;
                this.ElectronicStatement.AdvertisingCopy = hiekaResult.AdvertisingCopy;
                this.ElectronicStatement.InfoAccountClosing = hiekaResult.Info_AcctClosing;
                this.ElectronicStatement.InfoClientCondition = hiekaResult.Info_ClientCond;

                foreach (DDBAC.Net.Swift.BACSwiftStatementLine item in statement.StatementLines)
                {
                    var newStatement = new Statement();
                    // Each parsed line becomes a new Statement that is added to the collection
                    // before Assign fills it; lines are appended to any entries already there.
                    this.ElectronicStatement.Statements.Add(newStatement);

                    RetrieveStatementsBase.Assign(newStatement, item, false);
                }
            }
            else if (hiekaResult.AcctStatement_Format.Value == (uint)StatementFormats.Pdf) 
            {
                this.ElectronicStatement.Loaded = true;

                if (acctStatementData != null)
                {
                    this.ElectronicStatement.PdfData = DDBAC.Net.Tools.HexStringToBytes(acctStatementData);
                }
            }
            else
            {
                // Any other format leaves Loaded false and returns false, but the returned format
                // has already been written. Retrieve then stores an error when that format is ISO
                // 8583.
                return false;
            }

            // When the response gives the statement period, its bounds replace the MT940 balance
            // dates, so for both formats these two fields hold the period whenever the bank sends
            // one.
            if (hiekaResult.Statement_Period.Start_Date != null)
                this.ElectronicStatement.OpeningBalanceDate = hiekaResult.Statement_Period.Start_Date.Value;

            if (hiekaResult.Statement_Period.End_Date != null)
                this.ElectronicStatement.ClosingBalanceDate = hiekaResult.Statement_Period.End_Date.Value;

            if (hiekaResult.AcctStatementNo != null)
                this.ElectronicStatement.StatementNumber = hiekaResult.AcctStatementNo.Value;

            if (hiekaResult.Year != null)
                this.ElectronicStatement.StatementYear = hiekaResult.Year.Value;

            // A code is stored only when receipts are required and the bank sent a non-empty code.
            // SendReceipt passes ReceiptCode as the referencing order.
            if (ReceiptRequired)
            {
                if (!String.IsNullOrEmpty(hiekaResult.ReceiptCode))
                {
                    this.ElectronicStatement.ReceiptCode = hiekaResult.ReceiptCode;
                }
            }

            return true;
        }
    }
}
