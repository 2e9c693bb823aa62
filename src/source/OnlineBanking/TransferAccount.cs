/*
 * A plain result record filled by TransferAccounts.Retrieve. The setters are internal, so COM
 * clients can only read the values.
 */
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.TransferAccount")]
	[Guid("5B99A80F-1916-4905-AAE8-6C1EC349DA2A")]
	public class TransferAccount : ITransferAccount
	{
		public string Name { get; internal set; }

		public string Payee { get; internal set; }

		public string Iban { get; internal set; }

		public string Bic { get; internal set; }
	}
}
