/*
 * Wraps one library account record so COM clients can read it. Every property reads the held
 * BACAccount at call time, so values follow that object's current state and nothing is cached
 * here. Accounts builds these wrappers. Accounts, TransferAccounts and order execution reach the
 * library record through BacAccount.
 */
using DDBAC.Net;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.Account")]
    [Guid("CAF9B46B-2A8B-11D7-A866-905E2AA3DD33")]
    public class Account : BaseObject, IAccount
    {
        /// <summary>
        /// The wrapped library account. It is set once by the internal constructor and read by
        /// Accounts.FindAccount and by order execution to reach the library object.
        /// </summary>
        internal BACAccount BacAccount
        {
            get;
            private set;
        }

        /// <summary>
        /// Only code in this assembly can create an Account, so COM clients get instances from
        /// Accounts. A null acct is stored as given and makes every property throw
        /// NullReferenceException on first read.
        /// </summary>
        internal Account(BACAccount acct)
        {
            BacAccount = acct;
        }

        #region Properties

        [ComVisible(false)]
        public string Name
        {
            get
            {
                // The display name falls back to the IBAN when the user-defined name is null or
                // empty. For example, a name of "" with IBAN X returns X, while "Savings" returns
                // "Savings".
                if ((BacAccount.UserDefinedName != null) && (BacAccount.UserDefinedName.Length > 0))
                {
                    return BacAccount.UserDefinedName;
                }
                else
                {
                    return Iban;
                }
            }
        }

        [ComVisible(false)]
        public string Iban
        {
            get
            {
                return BacAccount.IBAN;
            }
        }

        [ComVisible(false)]
        public string Bic
        {
            get
            {
                return BacAccount.BIC;
            }
        }

        [ComVisible(false)]
        public string Accountnumber
        {
            get
            {
                return BacAccount.Number;
            }
        }

        [ComVisible(false)]
        public string SubAccountnumber
        {
            get
            {
                return BacAccount.SubAccount;
            }
        }

        [ComVisible(false)]
        public string Bankcode
        {
            get
            {
                return BacAccount.Bankcode;
            }
        }

        [ComVisible(false)]
        public string Currency
        {
            get
            {
                return BacAccount.Currency;
            }
        }

        [ComVisible(false)]
        public string Accountholder
        {
            get
            {
                return BacAccount.Customername;
            }
        }

        [ComVisible(false)]
        public string Accountholder2
        {
            get
            {
                return BacAccount.Customername2;
            }
        }

        [ComVisible(false)]
        public string CustomerId
        {
            get
            {
                return BacAccount.AccountOwner.CustomerID;
            }
        }

        [ComVisible(false)]
        public AccountType Type
        {
            get
            {
                // This is a numeric cast between the library's type code and AccountType, so both
                // must keep the same numbering. Code 10 becomes Insurance, and a code outside 0 to
                // 11 passes through as an unnamed enum value.
                return (AccountType)BacAccount.Type;
            }
        }

        [ComVisible(false)]
        public SupportedTransactionTypes SupportedTypes
        {
            get
            {
                return new SupportedTransactionTypes();
            }
        }
        [ComVisible(false)]
        public string SepaDescriptors
        {
            get
            {
                return BacAccount.SepaDescriptors;
            }
        }
        [ComVisible(false)]
        public bool IsSecuritiesAccount
        {
            get
            {
                return BacAccount.IsSecuritiesAccount;
            }
        }

        [ComVisible(false)]
        public bool IsInsuranceAccount
        {
            get
            {
                // Derived from Type rather than asked of the library, so it is true only when the
                // cast code equals 10.
                return Type == AccountType.Insurance;
            }
        }

        #endregion
    }
}
