using DDBAC.Net;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	[ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.LoyaltyPrograms")]
	[Guid("09CBEE24-B2C0-49C8-B169-B7BA3A32525E")]
	public class LoyaltyPrograms
	{
		internal LoyaltyPrograms() { }

		/// <summary>
		/// Get a list of available loyalty programs for the current context.
		/// Available SQL properties: ID, NAME, KOMPATIBEL_BLZ
		/// </summary>
		public List<LoyaltyProgram> GetLoyaltyPrograms()
		{
			// Reads the whole table on each call into a new list.
			return new List<LoyaltyProgram>(BABase.FetchSingleTableFromDatabase(LoyaltyProgram.SQL_TABLE_NAME, null).GetRows<LoyaltyProgram>());
		}
	}
}
