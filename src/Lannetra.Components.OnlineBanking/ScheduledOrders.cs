using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// List of <see cref="ScheduledOrder"/> entries.
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None)]
	[ProgId("OnlineBanking.ScheduledOrders")]
	[GuidAttribute("92632DAC-316B-4241-8EE4-706598724189")]
	public class ScheduledOrders : Orders, IScheduledOrders
	{
		/// <summary>
		/// Adds the scheduled order.
		/// </summary>
		/// <param name="newScheduledOrder">The scheduled order.</param>
		public void Add(ScheduledOrder newScheduledOrder)
		{
			base.Add(newScheduledOrder);
		}
		/// <summary>
		/// Gets the scheduled order at the index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The scheduled order.</returns>
		public new ScheduledOrder GetOrder(int index)
		{
			// Throws InvalidCastException when the entry at index is not a ScheduledOrder; as a
			// new method, not an override, calls through an Orders reference reach the base
			// GetOrder.
			return (ScheduledOrder)base.GetOrder(index);
		}
	}
}
