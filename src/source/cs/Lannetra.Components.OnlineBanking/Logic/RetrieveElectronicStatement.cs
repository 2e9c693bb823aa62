using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Abrufen des elektronischen Kontoauszugs
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("FF796348-E0F4-4518-955C-0598ED9CFBF8")]
    [ProgId("OnlineBanking.RetrieveElectronicStatement")]
    public class RetrieveElectronicStatement : ExecuteOrder, IRetrieveElectronicStatement
    {
        /// <summary>
        /// The variant selected by the last IsSupported call. It is reused by GetParameter,
        /// Retrieve and SendReceipt.
        /// </summary>
        RetrieveElectronicStatementBase retrieveElectronicStatement = null;

        /// <summary>
        /// Gibt den Wert zurück, der angibt, ob das unterstützt wird
        /// </summary>
        /// <param name="account">ein Konto</param>
        /// <returns>Gibt true oder false zurück</returns>
        public bool IsSupported(Account account)
        {
            // Reset first so that an unsupported account leaves no variant from an earlier call
            // selected.
            retrieveElectronicStatement = null;

            // Order of preference is HKEKP, then HKEKA, then DKKKA. The first one that is both
            // listed for the account and has a parameter segment wins.
            if (UseHKEKP(account))
            {
                var retrieveHKEKPStatement = new RetrieveHKEKPStatement();
                if (retrieveHKEKPStatement.IsSupported(account))
                {
                    retrieveElectronicStatement = retrieveHKEKPStatement;
                    return true;
                }
            }

            if (UseHKEKA(account))
            {
                var retrieveHKEKAStatement = new RetrieveHKEKAStatement();
                if (retrieveHKEKAStatement.IsSupported(account))
                {
                    retrieveElectronicStatement = retrieveHKEKAStatement;
                    return true;
                }
            }

            if (UseDKKKA(account))
            {
                var retrieveDKKKAStatement = new RetrieveDKKKAStatement();
                if (retrieveDKKKAStatement.IsSupported(account))
                {
                    retrieveElectronicStatement = retrieveDKKKAStatement;
                    return true;
                }
            }

            return false;
        }

        private bool UseHKEKP(Account account)
        {
            return account.SupportedTypes.Exist("HKEKP");
        }

        private bool UseHKEKA(Account account)
        {
            return account.SupportedTypes.Exist("HKEKA");
        }

        private bool UseDKKKA(Account account)
        {
            return account.SupportedTypes.Exist("DKKKA");
        }

        /// <summary>
        /// Gibt die Parameter der Kontoauszug-Empfehlungen zurück
        /// </summary>
        /// <param name="account">ein Konto</param>
        /// <returns>Gibt ElectronicStatementParameter zurück</returns>
        public ElectronicStatementParameter GetParameter(Account account)
        {
            // A variant selected earlier is reused as is. The account passed here is only
            // consulted when none is selected yet.
            if(retrieveElectronicStatement == null)
                if (!IsSupported(account))
                    throw new Exception("Der Geschäftsvorfall Kontoauszugabholung wird von Ihrer Bank nicht unterstützt.");

            var result = retrieveElectronicStatement.GetParameter(account);
            if (result == null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Abholung des elektronischen Kontoauszugs
        /// </summary>
        /// <param name="parentWindow">Das Fenster zu setzen als übergeordnet für die Fenster geöffnet</param>
        /// <param name="electronicStatement">Die Geschäftsvorfall zu leisten</param>
        /// <returns>Gibt den Wert zurück, der angibt, ob diese Funktion erfolgreich war</returns>
        public bool Retrieve(IntPtr parentWindow, ElectronicStatement electronicStatement)
        {
            bool result = false;

            // test format support
            if (this.GetParameter(Account) == null)
            {
                return false;
            }

            // set parameters
            retrieveElectronicStatement.ElectronicStatement = electronicStatement;
            // Must be set before GetOrder, because HKEKA writes Format into the order and DKKKA
            // uses it as the default format.
            retrieveElectronicStatement.Format = electronicStatement.StatementFormat;

            var gvOrder = retrieveElectronicStatement.GetOrder(Account);

            // do order
            result = Execute(parentWindow, gvOrder);

            if (result)
            {
                // Runs only after a successful Execute. It relies on the order stored by GetOrder
                // above.
                result = retrieveElectronicStatement.EvaluateResult();
                if(!result)
                {
                    if (electronicStatement.StatementFormat == ElectronicStatementFormat.FormatISO8583)
                    {
                        StoreError("ISO 8583 Anzeige fehlt");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Mitteilung über den Erhalt des elektronischen Kontoauszugs
        /// </summary>
        /// <param name="parentWindow">Das Fenster zu setzen als übergeordnet für die Fenster geöffnet</param>
        /// <param name="electronicStatement">Ein elektronischer Kontoauszug, bei dem die Quittung gesendet wird</param>
        /// <returns>Gibt den Wert zurück, der angibt, ob diese Funktion erfolgreich war</returns>
        public bool SendReceipt(IntPtr parentWindow, ElectronicStatement electronicStatement)
        {
            if(electronicStatement == null)
            {
                throw new ArgumentNullException("Argument ElectronicStatement is null");
            }

            // May throw if no variant is supported for the account.
            var param = GetParameter(this.Account);
            if (!param.ReceiptRequired)
            {
                throw new Exception("Die Bank verlangt keine Quittierung.");
            }

            var receipt = new DDBAC.Net.FinTS.Receipt(Account.BacAccount);
            // The text code takes precedence. HKEKP stores its code only as binary data, so it
            // goes through the second branch.
            if(!String.IsNullOrEmpty(electronicStatement.ReceiptCode))
            {
                receipt.ReferencingOrder = electronicStatement.ReceiptCode;
            }
            else if (electronicStatement.HasReceiptCode())
            {
                receipt.ReferencingOrderBin = electronicStatement.ReceiptCodeData;
            }

            return Execute(parentWindow, receipt);
        }
    }
}
