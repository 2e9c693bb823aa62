using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// Beschreibt eine Order, die anhand eines Zeitplanes ausgeführt wird.
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None)]
	[ProgId("OnlineBanking.ScheduledOrder")]
	[GuidAttribute("CA45E5B8-BE21-47B1-A3FC-3D1FE5C8DAE7")]
	public class ScheduledOrder : Order, IScheduledOrder
	{
		#region ScheduledOrder
		/// <summary>
		/// Default Constructor
		/// </summary>
		public ScheduledOrder()
			: base()
		{
			// DateTime.Today is the local date at midnight, taken at construction. An instance
			// kept past that day keeps the earlier date.
			ExecutionDate = DateTime.Today;
			// A new order starts as Invalid whatever its other values. The constructor never gives
			// it any other state.
			State = OrderState.Invalid;
		}
		#endregion
		/// <summary>
		/// Gets or sets the order id.
		/// </summary>
		/// <value>The order id.</value>
		public string OrderId
		{
			get;
			set;
		}
		/// <summary>
		/// First date of execution, in case of periodic orders.
		/// </summary>
		public DateTime ExecutionDate
		{
			get;
			set;
		}
		/// <summary>
		/// Descriptive text for displaying orders.
		/// </summary>
		public string Descriptor
		{
			get;
			set;
		}
	};
}
