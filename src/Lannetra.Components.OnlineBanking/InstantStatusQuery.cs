/*
 * Polls the bank for the status of an instant credit transfer. Before Send is called, OrderId and
 * SEPADescriptor must be set, and the account must be set through the inherited SetContext. Send
 * builds one InstantStatus order and resends it every five seconds through the inherited Execute.
 * Each answer is logged into ResultMessages, and its order status code is mapped to pending,
 * failed or succeeded. Polling stops on a final status, a missing response, a result code of 9000
 * or more, a failed execution, or when the time budget runs out.
 */
using System.Threading;

using DDBAC.Net.FinTS;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Class for status inquiry of an initiated SEPA Instant Credit Transfer order.
    /// </summary>
    internal class InstantStatusQuery : ExecuteOrder
    {
        internal string OrderId { get; set; }
        internal string SEPADescriptor { get; set; }

        /// <summary>
        /// Only Pending keeps the polling loop running; both other states end it.
        /// </summary>
        private enum ETransactionState
        {
            TransactionPending,
            TransactionFailed,
            TransactionSuccefull
        };

        /// <summary>
        /// Sends the request to the bank server.
        /// </summary>
        /// <param name="parentWindow">Handle to the parent window.</param>
        internal bool Send(System.IntPtr parentWindow)
        {
            bool hasExecuted = false;

            // Retrieve optimal waiting time of the InstantStatus BPD segment
            int inquiryBasisRetryWaitTime = new InstantStatus.Parameter(Account.BacAccount.FindOptimalBPDSegment(InstantStatus.Parameter.HBCICode)).FinDataFmt_Param.MinWaitTime.Value;
            // Used only to print the bank's minimum waiting time in seconds.
            System.TimeSpan inquiryBasisRetryTimeSpan = new System.TimeSpan(0, 0, inquiryBasisRetryWaitTime);
            InstantStatus order = new InstantStatus(Account.BacAccount);

            order.InsertOrderingAccount(Account.BacAccount);
            order.OrderID = OrderId;
            order.SEPAPainMsg_Supported.New.SEPADescriptor = SEPADescriptor;

            StoreResult("Wartezeit bei der Bank beträgt minimal " + inquiryBasisRetryTimeSpan.TotalSeconds.ToString() + " Sekunden.");

            int elapsedSeconds = 0;
            // The budget is at least 25 seconds, for example a MinWaitTime of 10 gives 25 and 40
            // gives 40.
            int maxWaitingTime = inquiryBasisRetryWaitTime > 25 ? inquiryBasisRetryWaitTime : 25;
            // Fixed poll step, independent of the bank value: a 25 second budget gives five polls
            // (5, 10, 15, 20, 25) and 40 gives eight.
            int waitingTime = 5;
            var transactionState = ETransactionState.TransactionPending;

            while (elapsedSeconds < maxWaitingTime && transactionState == ETransactionState.TransactionPending)
            {
                // Counted before sleeping, so the logged figure is the total sleep time after this
                // round's pause, not counting the time each request takes.
                elapsedSeconds += waitingTime;
                System.TimeSpan sleepingTimeSpan = new System.TimeSpan(0, 0, waitingTime);

                StoreResult("Status nach " + elapsedSeconds.ToString() + " Sekunden:");

                Thread.Sleep(sleepingTimeSpan);

                // Execute keeps ResultCode at the highest code seen so far, so once a poll reaches
                // 9000 or more the abort check below stays true.
                hasExecuted = Execute(parentWindow, order);

                StoreResult("Rückmeldecode der Bank: " + ResultCode.ToString());

                int orderStatus = 0;
                var response = order.getResponse;
                if(response == null)
                {
                    StoreResult("Vorgang wird abgebrochen. Die Bank hat keine Antwort zurückgeliefert.");
                    transactionState = ETransactionState.TransactionFailed;
                    break;
                }

                if (!string.IsNullOrEmpty(response.OrderStatus))
                {
                    string statusText = string.Empty;

                    // Codes 1, 3, 4 and 5 leave the state pending so polling continues, 2, 6, 8
                    // and 9 fail, and 7 succeeds; a non-numeric or unlisted value leaves
                    // statusText empty.
                    if (int.TryParse(response.OrderStatus, out orderStatus))
                    {
                        switch (orderStatus)
                        {
                            case 1:
                                statusText = "1 in Terminierung";
                                break;
                            case 2:
                                transactionState = ETransactionState.TransactionFailed;
                                statusText = "2 abgelehnt von erster Inkassostelle";
                                break;
                            case 3: statusText = "3 in Bearbeitung"; break;
                            case 4: statusText = "4 Creditorenseitig verarbeitet, Buchung veranlasst"; break;
                            case 5: statusText = "5 R-Transaktion wurde veranlasst"; break;
                            case 6:
                                transactionState = ETransactionState.TransactionFailed;
                                statusText = "6 Auftrag fehlgeschagen";
                                break;
                            case 7:
                                transactionState = ETransactionState.TransactionSuccefull;
                                statusText = "7 Auftrag ausgeführt; Geld für den Zahlungsempfänger verfügbar";
                                break;
                            case 8:
                                transactionState = ETransactionState.TransactionFailed;
                                statusText = "8 Abgelehnt durch Zahlungsdienstleister des Zahlers";
                                break;
                            case 9:
                                transactionState = ETransactionState.TransactionFailed;
                                statusText = "9 Abgelehnt durch Zahlungsdienstleister des Zahlungsempfängers";
                                break;
                        }
                    }

                    if (string.IsNullOrEmpty(statusText))
                    {
                        statusText = response.OrderStatus;
                    }

                    StoreResult("Status: " + statusText);
                }

                // Runs even after a final status, so a status of 7 combined with a failed Execute
                // or a code of 9000 or more still ends as failed.
                if (bacMessage == null || ResultCode >= 9000 || !hasExecuted)
                {
                    StoreResult("Vorgang wird abgebrochen.");
                    transactionState = ETransactionState.TransactionFailed;
                    break;
                }
            }

            // A loop that ran out of time ends with the state still pending, which returns false.
            hasExecuted = transactionState == ETransactionState.TransactionSuccefull;
            return hasExecuted;
        }

        /// <summary>
        /// Reads only the first transaction's status segment, so the message must be non-null with
        /// at least one transaction. It returns 3045 if that code is present, otherwise 10 when 10
        /// is present without 20, and otherwise 0. The parameter hides the inherited bacMessage
        /// property.
        /// </summary>
        internal int GetVerificationCode(DDBAC.Net.BACMessage bacMessage)
        {
            int verificationStatusCode = 0;
            if (bacMessage.Transactions[0].StatusSegment.FindStatusCode(3045) != null)
            {
                verificationStatusCode = 3045;
            }
            else if (bacMessage.Transactions[0].StatusSegment.FindStatusCode(10) != null &&
                      bacMessage.Transactions[0].StatusSegment.FindStatusCode(20) == null)
            {
                verificationStatusCode = 10;
            }
            return verificationStatusCode;
        }

    }
}
