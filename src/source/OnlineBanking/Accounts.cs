/*
 * Builds a list of Account wrappers from the library's account sequence. It offers lookup by
 * index, by number, sub-account, currency and securities flag, or by IBAN, and leaves the matching
 * itself to BACAccount.
 */
using DDBAC.Net;
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.Accounts")]
    [Guid("72E374AF-2A9C-46C6-B0E9-BEBD8ABB4358")]
    public class Accounts : BaseObjects, IAccounts
    {
        internal Accounts(IEnumerable acctList)
        {
            // The foreach casts each element to BACAccount, so an element of another type throws
            // InvalidCastException and stops construction.
            foreach (BACAccount acct in acctList)
            {
                base.Add(new Account(acct));
            }
        }

        public int Count
        {
            get
            {
                return GetBaseObjects.Count;
            }
        }

        public Account GetAccount(int index)
        {
            // Valid indexes run from 0 to Count - 1; for example, with 3 accounts index 3 throws.
            if (index < 0 || index >= GetBaseObjects.Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "index must be in interval [0," + GetBaseObjects.Count.ToString() + "]");
            }

            return (Account)GetBaseObjects[index];
        }

        public Account FindAccount(string accountnumber, string subAccountnumber, string currency, bool securitiesAccount)
        {
            // A linear scan that returns the first match in insertion order, or null when none
            // matches.
            foreach (Account acct in GetBaseObjects)
            {
                if (acct.BacAccount.Equals(accountnumber, subAccountnumber, currency, securitiesAccount))
                {
                    return acct;
                }
            }

            return null;
        }

        public Account FindAccount(string iban)
        {
            foreach (Account acct in GetBaseObjects)
            {
                if (acct.BacAccount.EqualsIban(iban))
                {
                    return acct;
                }
            }

            return null;
        }
    }
}
