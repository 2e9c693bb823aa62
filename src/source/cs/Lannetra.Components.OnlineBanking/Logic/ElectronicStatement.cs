using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// PDF-Kontoauszug Parameter
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("089CE764-FE8D-4852-B0F9-BEAE7DCB7A4F")]
    [ProgId("OnlineBanking.ElectronicStatementParameter")]
    public class ElectronicStatementParameter : IElectronicStatementParameter
    {
        /// <summary>
        /// True once the selected retrieval variant found its parameter segment in the bank
        /// parameter data. All flags stay false otherwise.
        /// </summary>
        public bool Supported { get; internal set; }

        /// <summary>
        /// Gibt den Wert zurück, der angibt, ob das unterstützt wird
        /// </summary>
        public bool SpecificStatementSupported { get; internal set; }

        /// <summary>
        /// Gibt den Wert zurück, der angibt, ob das PDF Format verfuegbar ist
        /// </summary>
        public bool PdfFormat { get; internal set; }

        /// <summary>
        /// Gibt den Wert zurück, der angibt, ob das MT940 Format verfuegbar ist
        /// </summary>
        public bool MT940Format { get; internal set; }

        /// <summary>
        /// Gibt den Wert zurück, der angibt, ob Quittungscode erforderlich ist
        /// </summary>
        public bool ReceiptRequired { get; internal set; }
    }

    /// <summary>
    /// One electronic statement. It acts as the request (Id, StatementNumber, StatementYear,
    /// StatementFormat) and, after a successful Retrieve, as the result.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1C1725CB-FED5-48B7-98F6-8DBCE09FE609")]
    [ProgId("OnlineBanking.ElectronicStatement")]
    public class ElectronicStatement : BaseObject, IElectronicStatement
    {
        /// <summary>
        /// Created once and never replaced. MT940 results append lines to it and never clear it, so
        /// reusing an instance adds to earlier lines.
        /// </summary>
        Statements _statements = new Statements();

        /// <summary>
        /// Gibt den Wert zurück, der angibt, ob der Kontoauszug geladen wurde
        /// </summary>
        public bool Loaded { get; internal set; }

        public string Id { get; set; }

        /// <summary>
        /// Sent to the bank only when StatementYear is non-zero. A response may overwrite it.
        /// </summary>
        public int StatementNumber { get; set; }

        /// <summary>
        /// 0 means no specific statement is requested, so number and year are left off the order.
        /// For example, 0 sends neither value, while 2 with 2023 sends both.
        /// </summary>
        public int StatementYear { get; set; }

        public int ReceiptCodeState { get; set; }

        public bool ReceiptCodePossible { get; set; }

        /// <summary>
        /// HKEKA sends this as the requested format. After a response it holds the format the bank
        /// actually returned.
        /// </summary>
        public ElectronicStatementFormat StatementFormat { get; set; }

        public string CreationArt { get; set; }

        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Kontoumsätze (nur bei Auszugsformat MT940)
        /// </summary>
        public Statements Statements
        {
            get { return _statements; }
        }

        /// <summary>
        /// Der PDF Kontoauszug
        /// </summary>
        public byte[] PdfData { get; internal set; }

        /// <summary>
        /// Quittungscode
        /// </summary>
        public string ReceiptCode { get; set; }

        /// <summary>
        /// Quittungscode
        /// </summary>
        public byte[] ReceiptCodeData { get; set; }

        /// <summary>
        /// Der W&auml;hrungscode des Anfangssaldos (nur bei Auszugsformat MT940)
        /// </summary>
        public string OpeningBalanceCurrencyCode { get; set; }

        /// <summary>
        /// Das Datum des Anfangssaldos (nur bei Auszugsformat MT940)
        /// </summary>
        public DateTime OpeningBalanceDate { get; set; }

        /// <summary>
        /// Der Betrag in Punkte des Anfangssaldos (nur bei Auszugsformat MT940)
        /// </summary>
        public decimal OpeningBalanceAmount { [return: MarshalAs(UnmanagedType.Currency)] get; set; }

        /// <summary>
        /// Das Datum des Schlu&szlig;saldos (nur bei Auszugsformat MT940)
        /// </summary>
        public DateTime ClosingBalanceDate { get; set; }

        /// <summary>
        /// Der Betrag in Punkten des Schlu&szlig;saldos (nur bei Auszugsformat MT940)
        /// </summary>
        public decimal ClosingBalanceAmount { [return: MarshalAs(UnmanagedType.Currency)] get; set; }

        /// <summary>
        /// Werbetext (only at HKEKA, nur bei Auszugsformat MT940)
        /// </summary>
        public string AdvertisingCopy { get; set; }

        /// <summary>
        /// Hinweis auf Kontoauflösung. (only at HKEKA, nur bei Auszugsformat MT940)
        /// </summary>
        public string InfoAccountClosing { get; set; }

        /// <summary>
        /// allgemeine Informationen des Kreditinstitutes an den Kunden (only at HKEKA, nur bei Auszugsformat MT940)
        /// </summary>
        public string InfoClientCondition { get; set; }

        /// <summary>
        /// Gibt den Wert zurück, der angibt, ob die Bank einen Quittungscode geliefert hat.
        /// </summary>
        public bool HasReceiptCode()
        {
            // The text code is checked first. SendReceipt also prefers it over ReceiptCodeData.
            if (!String.IsNullOrEmpty(ReceiptCode)) return true;

            // A zero-length array counts as no code, just like a null or empty string.
            if (ReceiptCodeData != null && ReceiptCodeData.Length > 0) return true;

            return false;
        }
    }
}
