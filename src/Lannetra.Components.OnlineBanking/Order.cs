using System.Runtime.InteropServices;
using DDBAC.Net;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Class for an order of an transfer
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.Order")]
    [Guid("038CE400-8173-4A9A-B9DD-E3820031B0F1")]
    public class Order : BaseObject, IOrder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Order"/> class.
        /// </summary>
        public Order()
        {
            // Starts false; only internal code can set it to true.
            this.Accepted = false;
        }

        /// <summary>
        /// Name of the account, the money should be transfered to
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Iban of the account, the money should be transfered to
        /// </summary>
        public string Iban { get; set; }

        /// <summary>
        /// Bic of the account, the money should be transfered to
        /// </summary>
        public string Bic { get; set; }

        /// <summary>
        /// Amount to transfer
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Currency
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// End to end id
        /// </summary>
        public string EndToEndId { get; set; }

        /// <summary>
        /// used for setting a purpose
        /// </summary>
        public string Purpose { get; set; }

        /// <summary>
        /// A standardized code for the type of payment. This code specifies the transaction purpose.
        /// The sender can set this code in the online banking order,
        /// </summary>
        public string PurposeCode { get; set; }

        /// <summary>
        /// Is set to true, if the bank accepted the order for booking during the execution
        /// </summary>
        public bool Accepted { get; internal set; }

        /// <summary>
        /// State of an order
        /// </summary>
        public OrderState State { get; set; }

        /// <summary>
        /// Adds a new order to the message as a side effect, so calling this twice adds two orders.
        /// </summary>
        internal BACSepaOrder FillSepaOrder(BACSepaMessage aSepaMessage)
        {
            BACSepaOrder order = aSepaMessage.Orders.Add();

            var to = new BACAccount();
            to.SepaName = Name;
            to.IBAN = Iban;
            to.BIC = Bic;

            // The country code comes from the ordering account. It is left unset when the message
            // has no FromAccount.
            if(aSepaMessage.FromAccount != null)
            {
                to.CountryCode = aSepaMessage.FromAccount.CountryCode;
            }

            order.ToAccount = to;
            order.Amount = Amount;
            if (string.IsNullOrEmpty(Currency))
            {
                // Written back into the Currency property, so the Order itself changes to "EUR".
                Currency = "EUR";
            }
            order.CurrencyCode = Currency;
            order.EndToEndId = EndToEndId;
            // Purpose is assigned only when non-empty, leaving the library value otherwise.
            // PurposeCode is assigned even when null.
            if (!string.IsNullOrEmpty(Purpose))
            {
                order.Purpose = Purpose;
            }
            order.PurposeCode = PurposeCode;

            return order;
        }
    }
}
