using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// The specification of the current state of the order object.
	/// </summary>
	[Guid("4A4659D7-9045-4CAB-868D-543DA3867663"), ComVisible(true)]
	public enum OrderState
	{
		/// <summary>
		/// The order state is neither valid nor active.
		/// </summary>
		Invalid = 0,

		/// <summary>
		/// The order state is valid and active.
		/// </summary>
		Active,

		/// <summary>
		/// The order state is valid, active and new.
		/// </summary>
		New,

		/// <summary>
		/// The order state is valid, active and modified.
		/// </summary>
		Modified,

		/// <summary>
		/// The order state is valid, active and deleted.
		/// </summary>
		Deleted
	}
}
