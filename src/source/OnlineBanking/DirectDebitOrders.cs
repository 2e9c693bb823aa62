using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Class for managing a list of direct debit order objects
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.DirectDebitOrders")]
    [Guid("2C85832E-2BC6-48E2-8FA3-8C25AEB294D7")]
    public class DirectDebitOrders : Orders, IDirectDebitOrders
    {
        /// <summary>
        /// Count property for all contained DirectDebitOrder objects
        /// </summary>
        public int Count
        {
            get
            {
                return GetBaseObjects.Count;
            }
        }

        /// <summary>
        /// Clearing all DirectDebitOrder objects from this list
        /// </summary>
        public void Clear()
        {
            GetBaseObjects.Clear();
        }

        /// <summary>
        /// Adding a DirectDebitOrder object to the list
        /// </summary>
        /// <param name="order">DirectDebitOrder to add</param>
        public void Add(DirectDebitOrder order)
        {
            // Adds without checks, so null and duplicates end up in the list.
            GetBaseObjects.Add(order);
        }

        /// <summary>
        /// Get a DirectDebitOrder from the list
        /// </summary>
        /// <param name="index">Index of object to get</param>
        /// <returns>DirectDebitOrder object</returns>
        public DirectDebitOrder GetOrder(int index)
        {
            // The cast throws InvalidCastException if an element added through a base method is
            // not a DirectDebitOrder.
            return (DirectDebitOrder)GetBaseObjects[index];
        }
    }
}
