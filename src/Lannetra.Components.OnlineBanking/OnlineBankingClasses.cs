/*
 * Builds FinTS banking jobs through the DDBAC library and sends them for one account: prepaid
 * mobile top-ups, SEPA remittances (single, account transfer, instant or one multiple-payment
 * batch), postdated single remittances, standing orders and domestic reclassification transfers.
 * Each sender derives from ExecuteOrder and follows the same path: create a job for this.Account,
 * insert the ordering account, fill the SEPA message from the order objects, run VerifyScheme,
 * then call Execute with the parent window handle. The bool that Execute returns decides whether
 * orders are marked Accepted and whether a loop goes on. Loops over several orders stop at the
 * first rejection, so earlier orders stay marked Accepted and later ones are never sent. The
 * parameter classes are read from the bank parameter segment found by FindOptimalBPDSegment and
 * copied into COM objects whose setters are internal, so callers can only read them.
 */
using DDBAC.Net;
using DDBAC.Net.FinTS;
using DDBAC.Net.FinTS.SEPA;
using DDBAC.Net.UI;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Typed COM collection of PrepaidProvider items stored in the untyped BaseObjects list;
    /// SendPrepaidMobile fills and returns it.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("8E609F01-4C78-44C5-B68D-D575A685A113"), ProgId("OnlineBanking.PrepaidProviders")]
    public class PrepaidProviders : BaseObjects, IPrepaidProviders
    {
        #region Constructor

        /// <summary>
        /// Internal, so COM clients cannot create this collection and only receive it from
        /// GetPrepaidProviders.
        /// </summary>
        internal PrepaidProviders()
        {

        }

        #endregion

        #region Properties

        public PrepaidProvider this[int index]
        {
            get
            {
                // The stored item is cast on read, so an item of another BaseObject type in the
                // same slot would throw InvalidCastException here.
                return (PrepaidProvider)this.GetBaseObjects[index];
            }
            set
            {
                this.GetBaseObjects[index] = value;
            }
        }

        #endregion

        #region Public-Method(s)

        public void Add(PrepaidProvider prepaidProvider)
        {
            // The cast to BaseObject makes the call resolve to the base Add; without it the call
            // would pick this overload again and recurse forever.
            this.Add((BaseObject)prepaidProvider);
        }

        /// <summary>
        /// Returns the same item as the indexer, in the form of a method call.
        /// </summary>
        public PrepaidProvider GetPrepaidProvider(int index)
        {
            return this[index];
        }

        #endregion

    }

    /// <summary>
    /// Sends a prepaid mobile top-up, and lists the providers and checks support from the account's
    /// bank parameter data.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("529ADAFA-D053-480A-91E0-302190471000"), ProgId("OnlineBanking.SendPrepaidMobile")]
    public class SendPrepaidMobile : ExecuteOrder, ISendPrepaidMobile
    {
        /// <summary>
        /// One collection is reused across calls: every call to GetPrepaidProviders clears and
        /// refills this same instance, so a collection returned earlier changes along with it.
        /// </summary>
        PrepaidProviders prepaidProviders = new PrepaidProviders();

        public bool SupportsPrepaid(Account account)
        {
            // Support depends only on whether the bank parameter data has a PrepaidLoad segment
            // for the account; nothing else is checked.
            return account.BacAccount.FindOptimalBPDSegment(PrepaidLoad.Parameter.HBCICode) != null;
        }

        public PrepaidProviders GetPrepaidProviders(Account account)
        {
            // Cleared first so that providers from an earlier call or another account do not pile
            // up.
            this.prepaidProviders.Clear();
            BACSegment parameterSeg = account.BacAccount.FindOptimalBPDSegment(PrepaidLoad.Parameter.HBCICode);

            if (parameterSeg != null)
            {
                PrepaidLoad.Parameter Prepaid_Param = new PrepaidLoad.Parameter(parameterSeg);

                // One PrepaidProvider per parameter entry; when the segment is missing the method
                // returns the emptied collection instead of null.
                foreach (DDBAC.Net.FinTS.PrepaidLoad.Parameter.__PrepaidLoad_Param param in Prepaid_Param.PrepaidLoad_Param)
                {
                    PrepaidProvider provider = new PrepaidProvider();
                    // The collection holds the reference, so the Assign call after Add still fills
                    // the stored item.
                    this.prepaidProviders.Add(provider);
                    provider.Assign(param);
                }
            }
            
            return this.prepaidProviders;
        }

        public bool Send(System.IntPtr parentWindow, PrepaidProvider provider, string phoneNumber, decimal amount)
        {
            // The job is built for this.Account, not for the account passed to
            // GetPrepaidProviders, so the provider should come from the list of the same account.
            PrepaidLoad job = new PrepaidLoad(this.Account.BacAccount);
            job.InsertOrderingAccount(this.Account.BacAccount);
            job.PhoneNumber = phoneNumber;
            job.Provider = provider.Provider;
            // The currency is always set to EUR; the amount is passed on unchanged.
            job.PrepaidAmount.Currency = "EUR";
            job.PrepaidAmount.Value = amount;

            // The result of Execute is returned directly; no order object keeps an Accepted state
            // here.
            return this.Execute(parentWindow, job);
        }
    }

    /// <summary>
    /// Sends the orders in Orders as SEPA remittances, either as one multiple-payment job or as one
    /// job per order, chosen by PaymentType.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("42599725-A96E-4F0B-9C50-0036FEA257E9"), ProgId("OnlineBanking.SendRemittance")]
    public class SendRemittance : ExecuteOrder, ISendRemittance
    {
        /// <summary>
        /// Filled by the caller through the Orders property before Send; an empty list makes Send
        /// throw.
        /// </summary>
        private Orders orders = new Orders();
        /// <summary>
        /// When non-empty, it replaces the descriptor of every SEPA message built here; when empty
        /// or null, each message keeps the descriptor it was created with.
        /// </summary>
        public string Descriptor { set; get; }
        /// <summary>
        /// Read only by the multiple-payment path, where it sets SingleBooking_Desired and,
        /// inverted, the batch booking flag.
        /// </summary>
        public bool BreakDownMultipleBooking { set; get; }
        /// <summary>
        /// Selects the job type: MultiplePayment takes the batch path, and AccountTransferPayment,
        /// InstantPayment and SinglePayment each take their own branch in SendSingleRemittances.
        /// </summary>
        public TransactionType PaymentType { set; get; }

        #region Properties

        public Orders Orders
        {
            get
            {
                return this.orders;
            }
        }
        #endregion

        #region Method(s)
        /// <summary>
        /// True when the account's supported transaction types list the code HKCUM;
        /// SendSingleRemittances needs it for AccountTransferPayment.
        /// </summary>
        public bool SupportsHKCUM(Account account)
        {
            return account.SupportedTypes.Exist("HKCUM");
        }
     
        /// <summary>
        /// True when the account lists HKIPZ; needed for InstantPayment.
        /// </summary>
        public bool SupportsHKIPZ(Account account)
        {
            return account.SupportedTypes.Exist("HKIPZ");
        }

        #endregion

        #region Public-Method(s)
        public bool Send(IntPtr parentWindow)
        {
            // Checked before any job is built, so an empty list never reaches the bank and raises
            // an exception instead of returning false.
            if (this.orders.Count == 0)
            {
                throw new Exception("Es gibt keine Transaktionen zu übertragen.");
            }

            // MultiplePayment sends all orders in one job; every other value goes through the
            // per-order path, which throws on values it does not know.
            if (this.PaymentType == TransactionType.MultiplePayment)
            {
                return this.SendMultipleRemittances(parentWindow);
            }
            else
            {
                return this.SendSingleRemittances(parentWindow);
            }
        }
        #endregion

        #region Private-Method(s)
        /// <summary>
        /// Sends one job per order. Example: with three orders where the second is rejected, the
        /// first is marked Accepted, the loop stops, the third is never sent and the method returns
        /// false.
        /// </summary>
        private bool SendSingleRemittances(System.IntPtr parentWindow)
        {

            bool accepted = false;
            // Pause of one second between orders, used only for some security media further down.
            TimeSpan pause = new TimeSpan(0, 0, 1);
            foreach (Order order in this.Orders)
            {
                BACTransactionBase job = null;
                BACSepaMessage sepa = null;
                
                // A missing HKCUM or HKIPZ raises an exception inside the loop, so orders sent
                // before it keep Accepted true and the exception reaches the caller instead of a
                // false result.
                if (this.PaymentType == TransactionType.AccountTransferPayment)
                {
                    if (this.SupportsHKCUM(this.Account))
                    {
                        SEPASingRemittPayeeAcct j = new SEPASingRemittPayeeAcct(this.Account.BacAccount);
                        job = j;
                        sepa = j.SEPAPainMessage;
                    }
                    else
                    {
                        throw new Exception("Der Geschäftsvorfall Umbuchung (HKCUM) wird nicht unterstützt.");
                    }
                }
                else if(this.PaymentType == TransactionType.InstantPayment)
                {
                    if (this.SupportsHKIPZ(this.Account))
                    {
                        InstantSingRemitt j = new InstantSingRemitt(this.Account.BacAccount);
                        job = j;
                        sepa = j.SEPAPainMessage;
                    }
                    else
                    {
                        throw new Exception("Der Geschäftsvorfall Echtzeit-Überweisung (HKIPZ) wird nicht unterstützt.");
                    }
                }
                else if(this.PaymentType == TransactionType.SinglePayment)
                {
                    SEPASingRemitt j = new SEPASingRemitt(this.Account.BacAccount);
                    job = j;
                    sepa = j.SEPAPainMessage;
                }
                else
                {
                    // Any other PaymentType value throws; MultiplePayment never gets here because
                    // Send sends it on the batch path.
                    throw new Exception("Der PaymentType ist ungültig.");
                }

                // The same account is set both as ordering account of the job and as FromAccount
                // of its SEPA message.
                job.InsertOrderingAccount(this.Account.BacAccount);

                sepa.FromAccount = this.Account.BacAccount;
                
                
                if (!string.IsNullOrEmpty(this.Descriptor))
                {
                    sepa.Descriptor = this.Descriptor;
                }

                // The order writes its data into this job's SEPA message, and VerifyScheme then
                // checks the filled message before it is executed.
                order.FillSepaOrder(sepa);

                this.VerifyScheme(sepa);

                accepted = this.Execute(parentWindow, job);

                if (!accepted)
                {
                    break;
                }

                // For instant payments, a successful Execute is not enough: the status check can
                // still turn the result false and stop the loop, and the order is then not marked
                // Accepted.
                if (this.PaymentType == TransactionType.InstantPayment)
                {
                    if (!this.VerifyInstantPaymentStatus((InstantSingRemitt)job, parentWindow))
                    {
                        accepted = false;
                        break;
                    }
                }

                order.Accepted = true;
                    
                // Orders whose contact uses one of the two chipTAN media types named here go out
                // without a pause; all other media wait one second after each accepted order, the
                // last one included.
                if (job.ExecutingAccount.Contact.SecurityMediaType != BACSecurityMediaTypes.chipTANAbWerk && job.ExecutingAccount.Contact.SecurityMediaType != BACSecurityMediaTypes.chipTANmitManuellerChipkartenlesung)
                {
                    System.Threading.Thread.Sleep(pause);
                }
            }

            return accepted;
        }

        /// <summary>
        /// Puts all orders into one SEPA message with a control total, and marks every order
        /// Accepted only if the whole job is accepted.
        /// </summary>
        private bool SendMultipleRemittances(System.IntPtr parentWindow)
        {
            bool accepted = false;
            SEPAMultRemitt job = new SEPAMultRemitt(this.Account.BacAccount);
            job.InsertOrderingAccount(this.Account.BacAccount);
            // The two flags are opposite: BreakDownMultipleBooking true gives
            // SingleBooking_Desired true and BtchBookg false, and false gives the reverse.
            job.SingleBooking_Desired = this.BreakDownMultipleBooking;

            BACSepaMessage sepa = job.SEPAPainMessage;
            sepa.FromAccount = this.Account.BacAccount;
            sepa.BtchBookg = !this.BreakDownMultipleBooking;

            if (!string.IsNullOrEmpty(this.Descriptor))
            {
                sepa.Descriptor = this.Descriptor;
            }

            // The total is the sum of the order amounts, for example 10.50 and 4.50 give 15.00,
            // and it is always sent as EUR whatever the orders hold.
            decimal totalAmount = 0.0M;
            foreach (Order order in this.Orders)
            {
                order.FillSepaOrder(sepa);
                totalAmount += order.Amount;
            }

            job.TotalsField.Value = totalAmount;
            job.TotalsField.Currency = "EUR";

            this.VerifyScheme(sepa);

            accepted = this.Execute(parentWindow, job);

            // On rejection no order is changed, so Accepted keeps whatever value each order had
            // before.
            if (accepted)
            {
                foreach (Order order in this.Orders)
                {
                    order.Accepted = true;
                }
            }
            return accepted;
        }

        /// <summary>
        /// Called after a successful Execute of an instant payment; returns true only if the bank's
        /// verification code is 0 or a following status query succeeds.
        /// </summary>
        private bool VerifyInstantPaymentStatus(InstantSingRemitt aOrder, IntPtr parentWindow)
        {
            bool res = false;

            InstantSingRemitt job = aOrder;
            InstantStatusQuery statusQuery = new InstantStatusQuery();

            statusQuery.SetContext(this.Connection, this.Account);
            // The code is read from bacMessage, which holds the reply to the job just executed,
            // and 0 means the instant payment went through.
            var codeAsInt = statusQuery.GetVerificationCode(this.bacMessage);

            // For code 0 the success text, and the order ID when the bank sent one, are stored and
            // no status query is sent.
            if (codeAsInt == 0)
            {
                this.StoreResult(@"Echtzeit-Überweisung wurde erfolgreich verarbeitet.");
                

                if (job.getResponse != null && !String.IsNullOrEmpty(job.getResponse.OrderID))
                {
                    this.StoreResult(@"Auftrags-ID: " + job.getResponse.OrderID);
                    
                }

                return true;
            }

            // With a non-zero code and no response, or a response without an order ID, the method
            // returns false at once, because the status query needs that ID.
            if (job.getResponse == null)
            {
                this.StoreResult(@"Ihre Bank hat für den Status der Echtzeit-Überweisung keine gültige Antwort zurückgeliefert.");
                return res;
            }

            if (string.IsNullOrEmpty(job.getResponse.OrderID))
            {
                this.StoreResult(@"Ihre Bank hat für die Echtzeit-Überweisung keine gültige Auftrags-ID zurückgeliefert.");
                return res;
            }

            // The code and order ID are stored first, so the caller sees them even if the status
            // query that follows fails.
            this.StoreResult(String.Format(
                @"Status der Echtzeit-Überweisung mit Auftrags-ID ({0}) muss geprüft werden ({1}).",
                    job.getResponse.OrderID,
                    codeAsInt.ToString()));

            // The query asks about the order ID returned by the bank, using the SEPA descriptor of
            // the original job.
            statusQuery.OrderId = job.getResponse.OrderID;
            statusQuery.SEPADescriptor = aOrder.SEPADescriptor;

            res = statusQuery.Send(parentWindow);
            // The query's own messages are copied into this object's results, and its Send result
            // becomes the return value.
            this.StoreResult(statusQuery.ResultMessages);

            return res;
        }
        #endregion

    }

    /// <summary>
    /// Lead times for postdated single remittances as read from the bank; a value the bank does not
    /// send stays 0.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("56A86C5B-5100-48DF-B86A-5E9C94C536AE"), ProgId("OnlineBanking.ScheduledOrderParameter")]
    public class ScheduledOrderParameter : IScheduledOrderParameter
    {
        #region Properties
        public int MinimumLeadTime { get; internal set;}
        public int MaximumLeadTime { get; internal set; }
        #endregion
    }

    /// <summary>
    /// Sends postdated SEPA single remittances, handling new, modified and deleted orders in one
    /// pass according to each order's State.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("549D555B-1860-4649-9F7F-D93F5E61C50E"), ProgId("OnlineBanking.SendScheduledOrders")]
    public class SendScheduledOrders : ExecuteOrder, ISendScheduledOrders
    {
        #region Property-Member(s)

        private ScheduledOrders orders = new ScheduledOrders();
        #endregion

        #region Properties
        public ScheduledOrders ScheduledOrders
        {
            get
            {
                return this.orders;
            }
        }
        #endregion

        #region Public-Method(s)
        /// <summary>
        /// Always returns a new object; when the segment is missing or a lead time is absent, that
        /// value stays 0, so callers get 0 rather than null.
        /// </summary>
        public ScheduledOrderParameter GetParameter(Account account)
        {
            ScheduledOrderParameter param = new ScheduledOrderParameter();
            BACSegment parameterSeg = account.BacAccount.FindOptimalBPDSegment(SubmitPostdatedSEPASingRemitt.Parameter.HBCICode);

            if (parameterSeg != null)
            {
                SubmitPostdatedSEPASingRemitt.Parameter sepaScheduledParameter = new SubmitPostdatedSEPASingRemitt.Parameter(parameterSeg);
                
                if(sepaScheduledParameter.SubmitPostdatedSEPASingRemitt_Param.Min_LeadTime.HasValue)
                {
                    param.MinimumLeadTime = sepaScheduledParameter.SubmitPostdatedSEPASingRemitt_Param.Min_LeadTime.Value;
                }

                if (sepaScheduledParameter.SubmitPostdatedSEPASingRemitt_Param.Max_LeadTime.HasValue)
                {
                    param.MaximumLeadTime = sepaScheduledParameter.SubmitPostdatedSEPASingRemitt_Param.Max_LeadTime.Value;
                }
            }
            return param;
        }
        public bool Send(IntPtr parentWindow)
        {
            bool accepted = false;

            foreach (ScheduledOrder order in this.ScheduledOrders)
            {
                // Reset before sending so an order that fails now does not keep a true value from
                // an earlier Send.
                order.Accepted = false;

                // The State picks the job: New submits, Modified changes and Deleted cancels the
                // postdated remittance.
                switch (order.State)
                {
                    case OrderState.New:
                        accepted = this.NewScheduledOrder(parentWindow, order);
                        break;
                    case OrderState.Modified:
                        accepted = this.UpdateScheduledOrder(parentWindow, order);
                        break;
                    case OrderState.Deleted:
                        accepted = this.Delete(parentWindow, order);
                        break;
                }

                // The loop stops at the first rejection; orders after it are not sent and their
                // Accepted value is left as it was.
                if (!accepted)
                {
                    break;
                }

                order.Accepted = true;
            }

            return accepted;
        }
        #endregion

        #region Private-Method(s)
        /// <summary>
        /// Submits a new postdated remittance and, on acceptance, stores the bank's order ID and
        /// the job descriptor in the order so a later change or cancel can refer to it.
        /// </summary>
        private bool NewScheduledOrder(IntPtr parentWindow, ScheduledOrder scheduledOrder)
        {
            SubmitPostdatedSEPASingRemitt job = new SubmitPostdatedSEPASingRemitt(this.Account.BacAccount);
            job.InsertOrderingAccount(this.Account.BacAccount);

            BACSepaMessage sepa = job.SEPAPainMessage;

            if (!string.IsNullOrEmpty(scheduledOrder.Descriptor))
            {
                sepa.Descriptor = scheduledOrder.Descriptor;
            }

            sepa.FromAccount = this.Account.BacAccount;
            scheduledOrder.FillSepaOrder(sepa);
            // Set after FillSepaOrder, so the message carries the order's ExecutionDate whatever
            // FillSepaOrder may have written to that field.
            sepa.ExecutionDate = scheduledOrder.ExecutionDate;
            
            this.VerifyScheme(sepa);

            bool accepted = this.Execute(parentWindow, job);

            if (accepted)
            {
                // The order ID is replaced only when the bank returns one; otherwise the order
                // keeps its current OrderId.
                if (job.getResponse != null && job.getResponse.OrderID != null)
                {
                    scheduledOrder.OrderId = job.getResponse.OrderID;
                }
                scheduledOrder.Descriptor = job.SEPADescriptor;
                scheduledOrder.Accepted = true;
            }
            return accepted;
        }

        /// <summary>
        /// Changes an existing postdated remittance, identified at the bank by the OrderId stored
        /// when it was submitted.
        /// </summary>
        private bool UpdateScheduledOrder(IntPtr parentWindow, ScheduledOrder scheduledOrder)
        {
            ModifyPostdatedSEPASingRemitt job = new ModifyPostdatedSEPASingRemitt(this.Account.BacAccount);
            job.InsertOrderingAccount(this.Account.BacAccount);
            // OrderId must hold the ID from an earlier accepted submit; the job sends whatever
            // value is there.
            job.OrderID = scheduledOrder.OrderId;

            BACSepaMessage sepa = job.SEPAPainMessage;

            if (!string.IsNullOrEmpty(scheduledOrder.Descriptor))
            {
                sepa.Descriptor = scheduledOrder.Descriptor;
            }

            sepa.FromAccount = this.Account.BacAccount;
            scheduledOrder.FillSepaOrder(sepa);

            sepa.ExecutionDate = scheduledOrder.ExecutionDate;
            
            this.VerifyScheme(sepa);

            bool accepted = this.Execute(parentWindow, job);

            if (accepted)
            {
                if (job.getResponse != null && job.getResponse.OrderID != null)
                {
                    scheduledOrder.OrderId = job.getResponse.OrderID;
                }
                scheduledOrder.Descriptor = job.SEPADescriptor;
                scheduledOrder.Accepted = true;
            }
            return accepted;
        }

        /// <summary>
        /// Cancels a postdated remittance; the job carries the full order data and the date along
        /// with the OrderID.
        /// </summary>
        private bool Delete(IntPtr parentWindow, ScheduledOrder scheduledOrder)
        {
            scheduledOrder.Accepted = false;
            CancelPostdatedSEPASingRemitt job = new CancelPostdatedSEPASingRemitt(this.Account.BacAccount);
            job.InsertOrderingAccount(this.Account.BacAccount);

            BACSepaMessage sepa = job.SEPAPainMessage;

            if (!string.IsNullOrEmpty(scheduledOrder.Descriptor))
            {
                sepa.Descriptor = scheduledOrder.Descriptor;
            }

            sepa.FromAccount = this.Account.BacAccount;
            scheduledOrder.FillSepaOrder(sepa);
            sepa.ExecutionDate = scheduledOrder.ExecutionDate;
            job.OrderID = scheduledOrder.OrderId;

            this.VerifyScheme(sepa);
            // Accepted is taken straight from Execute, and on rejection it stays false from the
            // reset above.
            scheduledOrder.Accepted = this.Execute(parentWindow, job);
            return scheduledOrder.Accepted;
        }
        #endregion
    }

    /// <summary>
    /// Limits and editable-field flags for standing orders; for a new order every flag is true, and
    /// for a change they come from the bank.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("EC8D1EE1-781C-4459-A9AE-8063CBDAC3E6"), ProgId("OnlineBanking.StandingOrderParameter")]
    public class StandingOrderParameter : IStandingOrderParameter
    {
        #region Properties
        /// <summary>
        /// Both strings are copied as the bank sends them, with no parsing.
        /// </summary>
        public string MonthDaysAvailable { get; internal set; }
        public int MinimumLeadTime { get; internal set; }
        public int MaximumLeadTime { get; internal set; }
        public string MonthPeriodsAvailable { get; internal set; }
        public bool AmountModifiable { get; internal set; }
        public bool ExecutionDayModifiable { get; internal set; }
        public bool FirstScheduledDateModifiable { get; internal set; }
        public bool LastScheduledDateModifiable { get; internal set; }
        public bool PayeeAcctModifiable { get; internal set; }
        public bool PayeeNameModifiable { get; internal set; }
        public bool PurposeModifiable { get; internal set; }
        public bool MonthPeriodModifiable { get; internal set; }
        #endregion
    }

    /// <summary>
    /// Sends SEPA standing orders, setting up, changing or cancelling each one according to its
    /// State, in the same stop-at-first-rejection loop as SendScheduledOrders.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("FC44C84B-F3E0-4D67-B2E9-88433FFF7C21"), ProgId("OnlineBanking.SendStandingOrders")]
    public class SendStandingOrders : ExecuteOrder, ISendStandingOrders
    {
        /// <summary>
        /// Filled by the caller through the StandingOrders property before Send.
        /// </summary>
        StandingOrders orders = new StandingOrders();
        #region Properties
        public StandingOrders StandingOrders
        {
            get
            {
                return this.orders;
            }
        }
        #endregion

        /// <summary>
        /// Reads the modify parameters when newStandingOrder is false and the setup parameters when
        /// it is true; returns null when the bank has no matching segment, so callers must check
        /// for null.
        /// </summary>
        public StandingOrderParameter GetParameter(Account account, bool newStandingOrder)
        {
            StandingOrderParameter parameter = null;
            
            if(!newStandingOrder)
            {
                BACSegment parameterSeg = account.BacAccount.FindOptimalBPDSegment(ModifySEPAStandingOrder.Parameter.HBCICode);

                if (parameterSeg != null)
                {
                    ModifySEPAStandingOrder.Parameter modifySepaStandingOrder = new ModifySEPAStandingOrder.Parameter(parameterSeg);
            
                    if (modifySepaStandingOrder != null)
                    {
                        parameter = new StandingOrderParameter();
                        parameter.MonthDaysAvailable = modifySepaStandingOrder.Param.Month_Days_Available;
                        // Missing values become 0 or false through GetValueOrDefault, so a field
                        // the bank does not describe counts as not editable.
                        parameter.MinimumLeadTime = modifySepaStandingOrder.Param.Min_LeadTime.GetValueOrDefault();
                        parameter.MaximumLeadTime = modifySepaStandingOrder.Param.Max_LeadTime.GetValueOrDefault();
                        parameter.MonthPeriodsAvailable = modifySepaStandingOrder.Param.PeriodLen_InMonths;
                        parameter.AmountModifiable = modifySepaStandingOrder.Param.Amt_Modifiable.GetValueOrDefault();
                        parameter.ExecutionDayModifiable = modifySepaStandingOrder.Param.ExecDay_Modifiable.GetValueOrDefault();
                        parameter.FirstScheduledDateModifiable = modifySepaStandingOrder.Param.First_ScheduledDate_Mod.GetValueOrDefault();
                        parameter.LastScheduledDateModifiable = modifySepaStandingOrder.Param.LastScheduledDate_Modif.GetValueOrDefault();
                        parameter.PayeeAcctModifiable = modifySepaStandingOrder.Param.PayeeAcct_Modifiable.GetValueOrDefault();
                        parameter.PayeeNameModifiable = modifySepaStandingOrder.Param.PayeeName_Modifiable.GetValueOrDefault();
                        parameter.PurposeModifiable = modifySepaStandingOrder.Param.PaymtPurpose_Modifiable.GetValueOrDefault();
                        parameter.MonthPeriodModifiable = modifySepaStandingOrder.Param.PeriodLen_Modifiable.GetValueOrDefault();
                    }
                }
            }
            else
            {
                BACSegment parameterSeg = account.BacAccount.FindOptimalBPDSegment(SetupSEPAStandingOrder.Parameter.HBCICode);
                
                if (parameterSeg != null)
                {
                    SetupSEPAStandingOrder.Parameter setupSepaStandingOrder = new SetupSEPAStandingOrder.Parameter(parameterSeg);

                    if (setupSepaStandingOrder != null)
                    {
                        parameter = new StandingOrderParameter();
                        parameter.MonthDaysAvailable = setupSepaStandingOrder.Param.Month_Days_Available;
                        parameter.MinimumLeadTime = setupSepaStandingOrder.Param.Min_LeadTime.GetValueOrDefault();
                        parameter.MaximumLeadTime = setupSepaStandingOrder.Param.Max_LeadTime.GetValueOrDefault();
                        parameter.MonthPeriodsAvailable = setupSepaStandingOrder.Param.PeriodLen_InMonths;
                        // A new standing order has no earlier state to protect, so every field is
                        // editable.
                        parameter.AmountModifiable = true;
                        parameter.ExecutionDayModifiable = true;
                        parameter.FirstScheduledDateModifiable = true;
                        parameter.LastScheduledDateModifiable = true;
                        parameter.PayeeAcctModifiable = true;
                        parameter.PayeeNameModifiable = true;
                        parameter.PurposeModifiable = true;
                        parameter.MonthPeriodModifiable = true;
                    }
                }
            }
            return parameter;
        }
        /// <summary>
        /// Same dispatch and stop rule as SendScheduledOrders.Send: Accepted is reset, the job is
        /// chosen by State, and the loop stops at the first rejection.
        /// </summary>
        public bool Send(IntPtr parentWindow)
        {
            bool accepted = false;

            foreach(StandingOrder order in this.StandingOrders)
            {
                order.Accepted = false;

                switch (order.State)
                {
                    case OrderState.New:
                        accepted = this.NewStandingOrder(parentWindow, order);
                        break;
                    case OrderState.Modified:
                        accepted = this.UpdateStandingOrder(parentWindow, order);
                        break;
                    case OrderState.Deleted:
                        accepted = this.Delete(parentWindow, order);
                        break;
                }

                if (!accepted)
                {
                    break;
                }

                order.Accepted = true;
            }

            return accepted;
        }

        /// <summary>
        /// Sets up a standing order: fills the SEPA message and copies the schedule (first and last
        /// date, time unit, period length, execution day) into StandingOrder_Details.
        /// </summary>
        private bool NewStandingOrder(IntPtr parentWindow, StandingOrder standingOrder)
        {
            SetupSEPAStandingOrder job = new SetupSEPAStandingOrder(this.Account.BacAccount);
            job.InsertOrderingAccount(this.Account.BacAccount);

            BACSepaMessage sepa = job.SEPAPainMessage;

            if (!string.IsNullOrEmpty(standingOrder.Descriptor))
            {
                sepa.Descriptor = standingOrder.Descriptor;
            }

            sepa.FromAccount = this.Account.BacAccount;
            standingOrder.FillSepaOrder(sepa);
            job.StandingOrder_Details.Execute_FirstTimeOn = standingOrder.FirstExecutionDate;
            job.StandingOrder_Details.LastScheduledDate = standingOrder.LastExecutionDate;
            job.StandingOrder_Details.TimeUnit = standingOrder.TimeUnit;
            job.StandingOrder_Details.PeriodLen = standingOrder.PeriodLen;
            job.StandingOrder_Details.ExecDay = standingOrder.ExecutionDay;

            this.VerifyScheme(sepa);

            bool accepted = this.Execute(parentWindow, job);

            if (accepted)
            {
                // Marked Accepted here as well as in Send; the bank's order ID and descriptor are
                // kept for later changes or cancels.
                standingOrder.Accepted = true;

                if (job.getResponse != null && job.getResponse.OrderID != null)
                {
                    standingOrder.OrderId = job.getResponse.OrderID;
                }
                standingOrder.Descriptor = job.SEPADescriptor;
            }
            return accepted;
        }

        /// <summary>
        /// Changes a standing order identified by OrderId and sends the full schedule again along
        /// with the SEPA data.
        /// </summary>
        private bool UpdateStandingOrder(IntPtr parentWindow, StandingOrder standingOrder)
        {
            ModifySEPAStandingOrder job = new ModifySEPAStandingOrder(this.Account.BacAccount);
            job.InsertOrderingAccount(this.Account.BacAccount);

            BACSepaMessage sepa = job.SEPAPainMessage;

            if (!string.IsNullOrEmpty(standingOrder.Descriptor))
            {
                sepa.Descriptor = standingOrder.Descriptor;
            }

            sepa.FromAccount = this.Account.BacAccount;
            standingOrder.FillSepaOrder(sepa);
            job.StandingOrder_Details.Execute_FirstTimeOn = standingOrder.FirstExecutionDate;
            job.StandingOrder_Details.LastScheduledDate = standingOrder.LastExecutionDate;
            job.StandingOrder_Details.TimeUnit = standingOrder.TimeUnit;
            job.StandingOrder_Details.PeriodLen = standingOrder.PeriodLen;
            job.StandingOrder_Details.ExecDay = standingOrder.ExecutionDay;
            job.OrderID = standingOrder.OrderId;

            this.VerifyScheme(sepa);
            bool accepted = this.Execute(parentWindow, job);

            if (accepted)
            {
                standingOrder.Accepted = true;

                // When the bank returns no new ID, the ID that was sent is written back, so
                // OrderId keeps its value.
                if (job.getResponse != null && job.getResponse.OrderID != null)
                {
                    standingOrder.OrderId = job.getResponse.OrderID;
                }
                else
                {
                    standingOrder.OrderId = job.OrderID;
                }
                standingOrder.Descriptor = job.SEPADescriptor;
            }
            return accepted;
        }

        /// <summary>
        /// Cancels a standing order; the job carries the full schedule and OrderID, and the order's
        /// OrderId and Descriptor are left unchanged.
        /// </summary>
        private bool Delete(IntPtr parentWindow, StandingOrder standingOrder)
        {
            CancelSEPAStandingOrder job = new CancelSEPAStandingOrder(this.Account.BacAccount);
            job.InsertOrderingAccount(this.Account.BacAccount);

            BACSepaMessage sepa = job.SEPAPainMessage;

            if (!string.IsNullOrEmpty(standingOrder.Descriptor))
            {
                sepa.Descriptor = standingOrder.Descriptor;
            }

            sepa.FromAccount = this.Account.BacAccount;
            standingOrder.FillSepaOrder(sepa);
            job.StandingOrder_Details.Execute_FirstTimeOn = standingOrder.FirstExecutionDate;
            job.StandingOrder_Details.LastScheduledDate = standingOrder.LastExecutionDate;
            job.StandingOrder_Details.TimeUnit = standingOrder.TimeUnit;
            job.StandingOrder_Details.PeriodLen = standingOrder.PeriodLen;
            job.StandingOrder_Details.ExecDay = standingOrder.ExecutionDay;
            job.OrderID = standingOrder.OrderId;
            this.VerifyScheme(sepa);
            bool accepted = this.Execute(parentWindow, job);

            if (accepted)
            {
                standingOrder.Accepted = true;
            }

            return accepted;
        }
    }

    /// <summary>
    /// Reclassification limits: the allowed text keys joined into one string and the highest number
    /// of purpose lines.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("D19E36F9-50E0-4B00-8D80-E483101AD786"), ProgId("OnlineBanking.TransferOrderParameter")]
    public class TransferOrderParameter : ITransferOrderParameter
    {
        #region Properties
        public int MaxPurposeLines { get; internal set; }
        public string TextKeys { get; internal set; }
        #endregion
    }

    /// <summary>
    /// Order with the domestic account fields a reclassification needs; name, purpose, amount and
    /// currency come from the Order base.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("99621A48-5FE2-4CF5-B018-22ED27F6B9A5"), ProgId("OnlineBanking.TransferOrder")]
    public class TransferOrder : Order, ITransferOrder
    {
        #region Property-Member(s)
        public string Name2 { get; set; }
        public String AccountNumber { get; set; }
        public String SubAccountNumber { get; set; }
        public String BankCode { get; set; }
        public String TextKey { get; set; }
        public String TextKeyExtension { get; set; }

        #endregion

    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("BA357496-FBEB-4122-B18C-E93DF87C7EB9"), ProgId("OnlineBanking.SendTransferRemittance")]
    public class SendTransferRemittance : ExecuteOrder, ISendTransferRemittance
    {
        /// <summary>
        /// Owned list; callers add entries only through AddOrder and read them through GetOrder and
        /// Count.
        /// </summary>
        List<TransferOrder> orders = new List<TransferOrder>();

        /// <summary>
        /// Without HKUMB support or a segment, TextKeys stays null and MaxPurposeLines 0; otherwise
        /// keys are joined with semicolons, keys A and B giving A;B, and a missing line limit
        /// becomes 99.
        /// </summary>
        public TransferOrderParameter GetParameter(Account account)
        {
            TransferOrderParameter parameter = new TransferOrderParameter();

            if (this.SupportsHKUMB(account))
            {
                BACSegment parameterSeg = account.BacAccount.FindOptimalBPDSegment(Reclassification.Parameter.HBCICode);

                if (parameterSeg != null)
                {
                    Reclassification.Parameter param = new Reclassification.Parameter(parameterSeg);
                    parameter.TextKeys = string.Empty;

                    foreach(string key in param.SingRemitt_Param.Supported_TextKeys)
                    {
                        if(parameter.TextKeys.Length > 0)
                        {
                            parameter.TextKeys = parameter.TextKeys + ";";
                        }
                        parameter.TextKeys = parameter.TextKeys + key;
                    }
                    parameter.MaxPurposeLines = param.SingRemitt_Param.MaxNo_PaymtPurposeLines.GetValueOrDefault(99);
                }
            }
            return parameter;
        }
        #region Methods
        /// <summary>
        /// Creates the order, adds it to the list and returns it for the caller to fill in.
        /// </summary>
        public TransferOrder AddOrder()
        {
            TransferOrder order = new TransferOrder();
            this.orders.Add(order);

            return order;
        }
        public void Clear()
        {
            this.orders.Clear();
        }
        public TransferOrder GetOrder(int index)
        {
            return this.orders[index];
        }

        public int Count
        {
            get
            {
                return this.orders.Count;
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Gives the same result as SupportsHKUMB.
        /// </summary>
        public bool IsSupported(Account account)
        {
            return SupportsHKUMB(account);
        }

        public  bool SupportsHKUMB(Account account)
        {
            return account.SupportedTypes.Exist("HKUMB");
        }
        #endregion
        #region Public-Methods
        /// <summary>
        /// Sends one reclassification per order and stops at the first rejection; with an empty
        /// list the bank is never contacted and the result is false.
        /// </summary>
        public bool Send(IntPtr parentWindow)
        {
            bool accepted = false;

            foreach (TransferOrder order in this.orders)
            {
                BACTransactionBase job = null;

                // Support is checked for each order, so an account without HKUMB throws at the
                // first order before anything is sent.
                if (this.SupportsHKUMB(this.Account))
                {
                    job = this.FillHKUMBOrder(order);
                }
                else
                {
                    throw new Exception("Der Geschäftsvorfall Umbuchung (HKUMB) wird nicht unterstützt.");
                }

                job.InsertOrderingAccount(this.Account.BacAccount);
                accepted = this.Execute(parentWindow, job);

                if (!accepted)
                {
                    break;
                }

                order.Accepted = true;
            }

            return accepted;
        }

        /// <summary>
        /// Copies the order into a Reclassification job; the payee country code is taken from the
        /// ordering account, not from the order.
        /// </summary>
        private Reclassification FillHKUMBOrder(TransferOrder order)
        {
            Reclassification job = new Reclassification(this.Account.BacAccount);
            job.PayeeName_1 = order.Name;
            job.PayeeName_2 = order.Name2;
            job.PayeeAcct.AcctNo =  order.AccountNumber;
            job.PayeeAcct.SubAcctCharacteristic = order.SubAccountNumber;
            job.PayeeAcct.BankCode =  order.BankCode;
            job.PayeeAcct.CountryCode = this.Account.BacAccount.CountryCode;

            // Each piece returned by Utilities.PurposeSplit with a limit of 27 is written through
            // PaymtPurpose.New, once per piece.
            foreach (string s in Utilities.PurposeSplit(order.Purpose, 27))
            {
                job.PaymtPurpose.New.PaymtPurposeLine = s;
            }

            job.Amount.Value = order.Amount;
            // The currency comes from the order here, while the SEPA paths above always send EUR.
            job.Amount.Currency = order.Currency;
            job.TextKey = order.TextKey;
            job.TextKeyExt = order.TextKeyExtension;

            return job;
        }
        #endregion
    }
}
