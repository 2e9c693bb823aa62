using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// A collection of orders
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.Orders")]
    [Guid("5B8B122C-F95C-4D25-BFCA-44A70F54B23D")]
    public class Orders : BaseObjects, IOrders
    {
        /// <summary>
        /// Adds an order to the list of orders
        /// </summary>
        /// <param name="order">The order to add</param>
        public void Add(Order order) { base.Add(order); }

        /// <summary>
        /// Retrieves an order by its index number
        /// </summary>
        /// <param name="index">The index number</param>
        /// <returns>An order</returns>
        public Order GetOrder(int index)
        {
            // Add accepts only Order, which keeps this cast valid for items added through it.
            return (Order)base.GetItem(index);
        }
    }
}
