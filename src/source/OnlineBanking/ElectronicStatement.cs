/*
 * Wraps one library electronic statement (BAElectronicStatement) for COM. It covers identity and
 * numbering, format, receipt-code handling, balances, attached text, and the PDF or statement
 * payload. Every property reads or writes the wrapped object at call time. The only conversions
 * here are the enum cast for StatementFormat and a new Statements wrapper on each read.
 */
using DDBAC.Net;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.ElectronicStatement")]
    [Guid("A742A384-2B98-11D7-A866-905E2AA3DD33")]
    public class ElectronicStatement : BaseObject, IElectronicStatement
    {
        public ElectronicStatement()
        {
            // A COM-created statement starts with an empty library statement and no transaction.
            ePostbox = new BAElectronicStatement();
        }

        /// <summary>
        /// Pairs the library statement with an HBCI transaction object. Both are stored as given,
        /// null included.
        /// </summary>
        internal ElectronicStatement(BAHbciTransaction hbciTransaction, BAElectronicStatement stm)
        {
            this.hbciTransaction = hbciTransaction;
            ePostbox = stm;
        }

        #region Properties (public)
        [ComVisible(false)]
        public bool Loaded
        {
            get
            {
                // Loaded is the library's flag and has no setter here.
                return ePostbox.Loaded;
            }
        }

        [ComVisible(false)]
        public string Id
        {
            get
            {
                return ePostbox.ID;
            }
            set
            {
                ePostbox.ID = value;
            }
        }

        [ComVisible(false)]
        public int StatementNumber
        {
            get
            {
                // StatementNumber and StatementYear are stored as given, with no range check here.
                return ePostbox.StatementNumber;
            }
            set
            {
                ePostbox.StatementNumber = value;
            }
        }

        [ComVisible(false)]
        public int StatementYear
        {
            get
            {
                return ePostbox.StatementYear;
            }
            set
            {
                ePostbox.StatementYear = value;
            }
        }

        [ComVisible(false)]
        public int ReceiptCodeState
        {
            get
            {
                return ePostbox.ReceiptCodeState;
            }
            set
            {
                ePostbox.ReceiptCodeState = value;
            }
        }

        [ComVisible(false)]
        public bool ReceiptCodePossible
        {
            get
            {
                return ePostbox.ReceiptCodePossible;
            }
            set
            {
                ePostbox.ReceiptCodePossible = value;
            }
        }

        [ComVisible(false)]
        public ElectronicStatementFormat StatementFormat
        {
            get
            {
                // Cast by underlying number in both directions, so the two enums must line up:
                // FormatNotSpecified 0, FormatMT940 1, FormatISO8583 2, FormatPDF 3. For example,
                // setting FormatPDF stores library value 3.
                return (ElectronicStatementFormat)ePostbox.StatementFormat;
            }
            set
            {
                ePostbox.StatementFormat = (BAElectronicStatement.EStatementFormat)value;
            }
        }

        [ComVisible(false)]
        public string CreationArt
        {
            get
            {
                return ePostbox.CreationArt;
            }
            set
            {
                ePostbox.CreationArt = value;
            }
        }

        [ComVisible(false)]
        public DateTime CreationDate
        {
            get
            {
                return ePostbox.CreationDate;
            }
            set
            {
                ePostbox.CreationDate = value;
            }
        }

        [ComVisible(false)]
        public Statements Statements
        {
            get
            {
                // Builds a new Statements wrapper over the library's statement list on every read.
                return new Statements(ePostbox.Statements);
            }
        }

        [ComVisible(false)]
        public byte[] PdfData
        {
            get
            {
                // PdfData is read-only here. Only the library side fills it.
                return ePostbox.PdfData;
            }
        }

        [ComVisible(false)]
        public string ReceiptCode
        {
            get
            {
                // ReceiptCode, ReceiptCodeData, ReceiptCodeState and ReceiptCodePossible all live
                // on the library statement. HasReceiptCode asks the library rather than testing
                // these properties here.
                return ePostbox.ReceiptCode;
            }
            set
            {
                ePostbox.ReceiptCode = value;
            }
        }

        [ComVisible(false)]
        public byte[] ReceiptCodeData
        {
            get
            {
                return ePostbox.ReceiptCodeData;
            }
            set
            {
                ePostbox.ReceiptCodeData = value;
            }
        }

        [ComVisible(false)]
        public bool HasReceiptCode()
        {
            return ePostbox.HasReceiptCode();
        }

        [ComVisible(false)]
        public string OpeningBalanceCurrencyCode
        {
            get
            {
                // Opening and closing balances are separate library fields, and nothing here
                // checks that the dates or amounts agree.
                return ePostbox.OpeningBalanceCurrencyCode;
            }
            set
            {
                ePostbox.OpeningBalanceCurrencyCode = value;
            }
        }
        [ComVisible(false)]
        public DateTime OpeningBalanceDate
        {
            get
            {
                return ePostbox.OpeningBalanceDate;
            }
            set
            {
                ePostbox.OpeningBalanceDate = value;
            }
        }

        [ComVisible(false)]
        public decimal OpeningBalanceAmount
        {
            get
            {
                // Decimal here, but passed to COM as CURRENCY per IElectronicStatement; for
                // example, 1234.5 travels as the 64-bit integer 12345000.
                return ePostbox.OpeningBalanceAmount;
            }
            set
            {
                ePostbox.OpeningBalanceAmount = value;
            }
        }

        [ComVisible(false)]
        public DateTime ClosingBalanceDate
        {
            get
            {
                return ePostbox.ClosingBalanceDate;
            }
            set
            {
                ePostbox.ClosingBalanceDate = value;
            }
        }

        [ComVisible(false)]
        public decimal ClosingBalanceAmount
        {
            get
            {
                return ePostbox.ClosingBalanceAmount;
            }
            set
            {
                ePostbox.ClosingBalanceAmount = value;
            }
        }

        [ComVisible(false)]
        public string AdvertisingCopy
        {
            get
            {

                // AdvertisingCopy, InfoAccountClosing and InfoClientCondition are strings held by
                // the library statement and passed through unchanged.
                return ePostbox.AdvertisingCopy;
            }
            set
            {
                ePostbox.AdvertisingCopy = value;
            }
        }


        [ComVisible(false)]
        public string InfoAccountClosing
        {
            get
            {
                return ePostbox.InfoAccountClosing;
            }
            set
            {
                ePostbox.InfoAccountClosing = value;
            }
        }

        [ComVisible(false)]
        public string InfoClientCondition
        {
            get
            {
                return ePostbox.InfoClientCondition;
            }
            set
            {
                ePostbox.InfoClientCondition= value;
            }
        }
        #endregion

        #region Properties (private)
        /// <summary>
        /// HbciTransaction object
        /// </summary>
        private BAHbciTransaction hbciTransaction;
        
        /// <summary>
        /// ElectronicStatement object
        /// </summary>
        private BAElectronicStatement ePostbox;
        #endregion
    }
}
