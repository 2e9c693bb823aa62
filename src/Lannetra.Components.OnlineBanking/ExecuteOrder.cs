using System;
using System.Runtime.InteropServices;

using DDBAC.Net;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Base class for all classes that execute HBCI/FinTS orders.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.ExecuteOrder")]
    [Guid("317C29FC-2A6F-44CD-A010-10B26865CCF7")]
    public class ExecuteOrder : IExecuteOrder
    {
        #region IExecuteOrder Members

        /// <summary>
        /// Uses `as`, so an IConnection or IAccount of another implementation is stored as null
        /// instead of throwing here. A null Connection then fails inside the try block of Execute
        /// and ends up in ErrorMessage.
        /// </summary>
        public void SetContext(IConnection connection, IAccount account)
        {
            Connection = connection as Connection;
            Account = account as Account;
        }

        internal Connection Connection { get; private set; }
        internal Account Account { get; private set; }

        /// <summary>
        /// Gets the message(s) of the last executed action.
        /// </summary>
        /// <value>
        /// A text containing the message(s).
        /// </value>
        public string ResultMessages { get; protected set; }

        /// <summary>
        /// Gets the error and success warning message of the execution of the last action.
        /// </summary>
        /// <value>
        /// A text containing the error and/or success message or an empty string if no message occurred.
        /// </value>
        public string WarningMessage { get; protected set; }

        /// <summary>
        /// Gets the error message of the execution of the last action.
        /// </summary>
        /// <value>
        /// A text containing the error message or an empty string if no error occurred.
        /// </value>
        public string ErrorMessage { get; protected set; }

        /// <summary>
        /// Shows if the message has been sent to the bank
        /// </summary>
        /// <value>
        /// <c>true</c> if the message has been sent to the bank, otherwise <c>false</c>.
        /// </value>
        public bool HasMessageBeenSent { get; private set; }

        /// <summary>
        /// Gets result code returned by the bank as a result of executing the last action.
        /// </summary>
        public int ResultCode { get; private set; }

        #endregion

        #region Internal Members

        internal BACMessage bacMessage { get; private set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Any non-empty verification text counts as failure and is thrown as the exception
        /// message. A null or empty text passes.
        /// </summary>
        internal void VerifyScheme(BACSepaMessage aSepaMessage)
        {
            string sVerifyMsg = "";
            aSepaMessage.Verify(ref sVerifyMsg);
            if ((sVerifyMsg != null) && (sVerifyMsg.Length > 0))
            {
                throw new Exception(sVerifyMsg);
            }
        }

        /// <summary>
        /// Only the three texts are reset. ResultCode and HasMessageBeenSent keep their values
        /// until the next Execute.
        /// </summary>
        internal void InitializeMessages()
        {
            ResultMessages = String.Empty;
            WarningMessage = String.Empty;
            ErrorMessage = String.Empty;
        }

        /// <summary>
        /// Executes a transaction
        /// </summary>
        /// <param name="parentWindow">The handle to the parent window</param>
        /// <param name="aOrder">The transaction to execute</param>
        internal bool Execute(IntPtr parentWindow, BACTransactionBase aOrder)
        {
            bool result = false;

            // Reset before the try block, so a failure before the dialog is reached reports "not
            // sent".
            HasMessageBeenSent = false;

            try
            {
                if (Connection.BankDialog == null)
                    throw new BACException("no Bankconnection object created");

                BACDialog dialog = Connection.BankDialog;
                dialog.ParentHandle = parentWindow;
                bacMessage = dialog.ExecuteOrder(aOrder);

                // ResultCode keeps the highest code seen on this instance. For example, 20 then
                // 3010 gives 3010, and a later 20 leaves it at 3010.
                if (bacMessage != null)
                    ResultCode = (bacMessage.ResultCode > ResultCode) ? bacMessage.ResultCode : ResultCode;
                else
                {
                    // Set when the dialog returns no message. InstantStatusQuery aborts on any
                    // code of 9000 or more, which includes this one.
                    ResultCode = 9999;
                    StoreError("Keine Auswertung des Geschäftsvorfalls möglich.");
                }

                HasMessageBeenSent = dialog.HasMessageBeenSent();

                // If the order carries error text, result stays false whatever the dialog reports.
                if (String.IsNullOrEmpty(aOrder.ErrorMessage))
                    result = dialog.WasLastTransactionSuccessful;

                // A success without a sent message is turned into a failure through the catch
                // block, so the text is recorded in ErrorMessage.
                if (result && !HasMessageBeenSent)
                {
                    result = false;
                    throw new Exception("Critical! HasMessageBeenSent is FALSE on Success!");
                }
            }
            catch (Exception ex)
            {
                StoreError(ex.Message);

                // The customer text is appended after the exception message, under its own label.
                BACException bacException = ex as BACException;
                if (bacException != null)
                    if (!String.IsNullOrEmpty(bacException.ErrorCustomerText))
                    {
                        StoreError("ErrorCustomerText: ");
                        StoreError(bacException.ErrorCustomerText);
                    }
            }
            finally
            {
                // Runs even after an exception. It explains acceptance only when the order failed,
                // has error text and carries no bank result.
                if (!result && !String.IsNullOrEmpty(aOrder.ErrorMessage) && !aOrder.ContainsBankResult())
                {
                    if (aOrder.LastMessage != null)
                    {
                        if (aOrder.LastMessage.ResultSeverity == BACMessageStatus.ebmsRetcodeSuccessWarn ||
                           aOrder.LastMessage.ResultSeverity == BACMessageStatus.ebmsRetcodeSuccessWithSCARequired)
                        {
                            StoreError("Der Auftrag wurde von der Bank angenommen.");
                            StoreError(aOrder.LastMessage.ResultDisplayString);
                            StoreError("Bei der Verarbeitung der Antwort trat jedoch ein Fehler auf.");
                        }
                        else if (aOrder.LastMessage.ResultSeverity == BACMessageStatus.ebmsRetcodeFailure)
                        {
                            StoreError("Der Auftrag wurde NICHT von der Bank angenommen.");
                            StoreError(aOrder.LastMessage.ResultDisplayString);
                            StoreError("Bei der Verarbeitung der Antwort trat ein Fehler auf.");
                        }
                        else
                        {
                            StoreError("Der Auftrag wurde an die Bank übertragen, es ist aber unklar ob der Auftrag angenommen wurde.");
                        }

                        // A single space is not empty, so it is appended as a separating line.
                        StoreError(" ");
                    }
                    else if (aOrder.WasTransactionIncomplete())
                    {
                        StoreError("Der Auftrag wurde an die Bank übertragen, es ist aber unklar ob der Auftrag angenommen wurde.");
                        StoreError(" ");
                    }
                }

                // Always runs, so the order's own texts follow any explanatory lines above.
                StoreMessages(aOrder);
            }

            return result;
        }

        /// <summary>
        /// Copies the messages of a transaction
        /// </summary>
        internal void StoreMessages(BACTransactionBase aOrder)
        {
            StoreResult(aOrder.SuccessMessage);
            StoreWarning(aOrder.WarningMessage);
            StoreError(aOrder.ErrorMessage);
        }

        /// <summary>
        /// Null or empty input is ignored. Otherwise the text is joined with CRLF and also mirrored
        /// into ResultMessages. For example, "A" plus "B" gives "A\r\nB".
        /// </summary>
        internal void StoreWarning(string message)
        {
            if (!String.IsNullOrEmpty(message))
            {
                if (!String.IsNullOrEmpty(WarningMessage))
                    WarningMessage += "\r\n";

                WarningMessage += message;
                StoreResult(message);
            }
        }

        /// <summary>
        /// Same joining rule as StoreWarning; every error also appears in ResultMessages.
        /// </summary>
        internal void StoreError(string message)
        {
            if (!String.IsNullOrEmpty(message))
            {
                if (!String.IsNullOrEmpty(ErrorMessage))
                    ErrorMessage += "\r\n";

                ErrorMessage += message;
                StoreResult(message);
            }
        }

        /// <summary>
        /// The first text is stored without a leading CRLF. Later texts are each preceded by one.
        /// </summary>
        internal void StoreResult(string message)
        {
            if (!String.IsNullOrEmpty(message))
            {
                if (!String.IsNullOrEmpty(ResultMessages))
                    ResultMessages += "\r\n";

                ResultMessages += message;
            }
        }
        #endregion
    }
}
