/*
 * Fetches the accounts the bank lists as existing payees for the context account and keeps them,
 * minus the context account itself, for indexed access.
 */
using DDBAC.Net.FinTS.SEPA;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.TransferAccounts")]
	[Guid("421C9589-19CF-47A5-BC48-B4B1D1CA06AC")]
	public class TransferAccounts : ExecuteOrder, ITransferAccounts
	{
		public bool Retrieve(IntPtr parentWindow)
		{
			var sendOrder = new ExistentPayeeAcct(Account.BacAccount);
			sendOrder.InsertOrderingAccount(Account.BacAccount);
			// The previous results are cleared before executing, so a failed call leaves the list
			// empty. SetContext must have been called first, or Execute throws.
			xfrAccounts.Clear();
			bool retVal = Execute(parentWindow, sendOrder);

			if (retVal && sendOrder.getResponse != null)
			{
				foreach (ExistentPayeeAcct.Response.__AcctEntries acct in sendOrder.getResponse.AcctEntries)
				{
					// Skips the context account itself by an exact, case-sensitive IBAN
					// comparison.
					if (Account.Iban != acct.IBAN)
					{
						var transferAccount = new TransferAccount();
						xfrAccounts.Add(transferAccount);
						transferAccount.Name = acct.AcctName;
						// The two name parts are joined with no separator, so "A" and "B" give
						// "AB".
						transferAccount.Payee = acct.PayeeName_1 + acct.PayeeName_2;
						transferAccount.Iban = acct.IBAN;
						transferAccount.Bic = acct.BIC;
					}
				}
			}

			return retVal;
		}

		public int Count { get { return xfrAccounts.Count; } }

		public TransferAccount GetTransferAccount(int index)
		{
			if (index < 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException("index", index, "index must be in interval [0," + Count.ToString() + "]");
			}
			return xfrAccounts[index];
		}

		private List<TransferAccount> xfrAccounts = new List<TransferAccount>();
	}
}
