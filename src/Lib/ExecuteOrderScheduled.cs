/*
 * Fetches pending scheduled SEPA single transfers and SEPA standing orders for an account through
 * the DDBAC FinTS library, and copies each bank response into COM-visible collections. Both
 * retriever classes follow the same path. They build the FinTS job for Account.BacAccount, choose
 * the SEPA descriptors, and clear the previous results. They then run the job through the
 * inherited Execute and walk the responses only when it succeeds. StandingOrder adds recurrence
 * data to Order, and StandingOrders wraps the Orders base with a typed Add and GetOrder. A new
 * Retrieve call discards earlier results even when it then fails.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// ClassInterfaceType.None exposes no generated class interface, so COM clients reach this
    /// class only through the interfaces it implements, such as IRetrieveScheduledOrders.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.RetrieveScheduledOrders")]
    [Guid("540EE5A0-162C-4202-8E05-380E6A010107")]
    public class RetrieveScheduledOrders : ExecuteOrder, IRetrieveScheduledOrders
    {
        /// <summary>
        /// When left null or empty, Retrieve takes its descriptors from the account instead.
        /// </summary>
        public string Descriptor
        {
            get;
            set;
        }

        /// <summary>
        /// Created once and only cleared, never replaced, so the reference handed out by
        /// ScheduledOrders stays the same while its content changes with each Retrieve.
        /// </summary>
        ScheduledOrders orders = new ScheduledOrders();
        public ScheduledOrders ScheduledOrders { get { return this.orders; } }

        public bool Retrieve(IntPtr parentWindow)
        {
            DDBAC.Net.FinTS.SEPA.OutstandingPostdatedSEPASingRemitt order = new DDBAC.Net.FinTS.SEPA.OutstandingPostdatedSEPASingRemitt(Account.BacAccount);
            order.InsertOrderingAccount(Account.BacAccount);
            // An explicit Descriptor wins. Otherwise Account.SepaDescriptors is split on ';' and
            // each entry not containing "008" is assigned through SEPAPainMsg_Supported.New. A
            // trailing ';' yields an empty entry, which also passes the filter.
            if (string.IsNullOrEmpty(this.Descriptor))
            {
                foreach (string descriptor in Account.SepaDescriptors.Split(';'))
                {
                    if (!descriptor.Contains("008"))
                    {
                        order.SEPAPainMsg_Supported.New.SEPADescriptor = descriptor;
                    }
                }
            }
            else
            {
                order.SEPAPainMsg_Supported.New.SEPADescriptor = this.Descriptor;
            }
            // Clearing before Execute means a failed call leaves the collection empty rather than
            // holding the last successful result.
            orders.Clear();
            bool ret = Execute(parentWindow, order);
            if (ret)
            {
                // One response can carry several SEPA orders. Each one becomes its own
                // ScheduledOrder that shares the response's OrderID, execution date and
                // descriptor. For example, responses with 3 and 1 transfers give 4 entries, three
                // of them with the same OrderId.
                foreach (DDBAC.Net.FinTS.SEPA.OutstandingPostdatedSEPASingRemitt.Response orderresponse in order)
                {
                    foreach (DDBAC.Net.BACSepaOrder sepaorder in orderresponse.SEPAPainMessage.Orders)
                    {
                        ScheduledOrder _order = new ScheduledOrder();
                        orders.Add(_order);

                        // State is always Active here; nothing in the response is read to decide
                        // it.
                        _order.State = OrderState.Active;
                        _order.OrderId = orderresponse.OrderID;
                        _order.ExecutionDate = orderresponse.SEPAPainMessage.ExecutionDate;
                        _order.Descriptor = orderresponse.SEPADescriptor;
                        _order.Name = sepaorder.Name;
                        _order.Iban = sepaorder.ToAccount.IBAN;
                        _order.Bic = sepaorder.ToAccount.BIC;
                        _order.Amount = sepaorder.Amount;
                        _order.Currency = sepaorder.CurrencyCode;
                        _order.Purpose = sepaorder.Purpose;
                        // The literal "NOTPROVIDED" is not copied, so EndToEndId keeps its default
                        // value in that case.
                        if (!string.Equals(sepaorder.EndToEndId, "NOTPROVIDED"))
                        {
                            _order.EndToEndId = sepaorder.EndToEndId;
                        }
                        _order.PurposeCode = sepaorder.PurposeCode;
                    }
                }
            }

            return ret;
        }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.StandingOrder")]
    [Guid("9DE522F1-DB79-4118-99BA-61D286A62221")]
    public class StandingOrder : Order, IStandingOrder
    {
        public string OrderId
        {
            get;
            set;
        }

        public int ExecutionDay
        {
            get;
            set;
        }

        public string FirstExecutionDate
        {
            get;
            set;
        }

        public string LastExecutionDate
        {
            get;
            set;
        }

        public int PeriodLen
        {
            get;
            set;
        }

        public string TimeUnit
        {
            get;
            set;
        }

        public string Descriptor
        {
            get;
            set;
        }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.StandingOrders")]
    [Guid("B2AE58F9-F5F4-400E-AE60-0F29E54E5975")]
    public class StandingOrders : Orders, IStandingOrders
    {
        /// <summary>
        /// Accepts only StandingOrder, which keeps the cast in GetOrder valid for items added
        /// through this method.
        /// </summary>
        public void Add(StandingOrder order)
        {
            base.Add(order);
        }

        public new StandingOrder GetOrder(int index)
        {
            return (StandingOrder)base.GetOrder(index);
        }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.RetrieveStandingOrders")]
    [Guid("648176D1-4968-47A3-BDA0-0B4442C4617B")]
    public class RetrieveStandingOrders : ExecuteOrder, IRetrieveStandingOrders
    {
        /// <summary>
        /// Like the scheduled-orders collection, this is reused and cleared by each Retrieve rather
        /// than replaced.
        /// </summary>
        StandingOrders orders = new StandingOrders();
        public StandingOrders StandingOrders { get { return this.orders; } }

        public string Descriptor
        {
            get;
            set;
        }

        public bool Retrieve(IntPtr parentWindow)
        {
            DDBAC.Net.FinTS.SEPA.AllSEPAStandingOrders order = new DDBAC.Net.FinTS.SEPA.AllSEPAStandingOrders(Account.BacAccount);
            order.InsertOrderingAccount(Account.BacAccount);
            // Descriptor selection is the same as in RetrieveScheduledOrders.Retrieve, including
            // the "008" filter and the handling of empty entries.
            if (string.IsNullOrEmpty(this.Descriptor))
            {
                foreach (string descriptor in Account.SepaDescriptors.Split(';'))
                {
                    if (!descriptor.Contains("008"))
                    {
                        order.SEPAPainMsg_Supported.New.SEPADescriptor = descriptor;
                    }
                }
            }
            else
            {
                order.SEPAPainMsg_Supported.New.SEPADescriptor = this.Descriptor;
            }
            // Cleared before Execute, so after a failure StandingOrders is empty.
            orders.Clear();
            bool ret = Execute(parentWindow, order);
            if (ret)
            {
                // Unlike scheduled orders, each response yields exactly one StandingOrder. Payee
                // and amount data are read only from Orders[0] of its pain message, so further
                // orders in the same message are not copied.
                foreach (DDBAC.Net.FinTS.SEPA.AllSEPAStandingOrders.Response orderresponse in order)
                {
                    StandingOrder _order = new StandingOrder();
                    orders.Add(_order);

                    _order.OrderId = orderresponse.OrderID;
                    _order.ExecutionDay = orderresponse.StandingOrder_Details.ExecDay.Value;
                    _order.FirstExecutionDate = orderresponse.StandingOrder_Details.Execute_FirstTimeOn;
                    _order.LastExecutionDate = orderresponse.StandingOrder_Details.LastScheduledDate;
                    _order.PeriodLen = orderresponse.StandingOrder_Details.PeriodLen.Value;
                    _order.TimeUnit = orderresponse.StandingOrder_Details.TimeUnit;
                    _order.Name = orderresponse.SEPAPainMessage.Orders[0].Name;
                    _order.Iban = orderresponse.SEPAPainMessage.Orders[0].ToAccount.IBAN;
                    _order.Bic = orderresponse.SEPAPainMessage.Orders[0].ToAccount.BIC;
                    _order.Amount = orderresponse.SEPAPainMessage.Orders[0].Amount;
                    _order.Currency = orderresponse.SEPAPainMessage.Orders[0].CurrencyCode;
                    _order.Purpose = orderresponse.SEPAPainMessage.Orders[0].Purpose;
                    _order.Descriptor = orderresponse.SEPADescriptor;
                }
            }

            return ret;
        }
    }
}
