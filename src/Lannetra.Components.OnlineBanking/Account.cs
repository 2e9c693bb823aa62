/*
 * Wraps one DDBAC.Net BACAccount for COM clients. The plain properties read straight through to
 * the wrapped object. Assign also derives the account category from its numeric type and fills
 * SupportedTypes with the transactions that the bank parameters back. Assign must run before any
 * property is read, because bacAccount and SupportedTypes stay null until then.
 * IsSecuritiesAccount, IsInsuranceAccount and Accounts.FindAccount all rely on the SupportedTypes
 * list built here.
 */
namespace Lannetra.Components.OnlineBanking
{
    using DDBAC.Net;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.Account")]
    [Guid("CC6D9D41-461B-4EC2-8C05-250CF4458EE8")]
    public class Account : BaseObject, IAccount
    {
        /// <summary>
        /// Set only by Assign; every pass-through property reads from it.
        /// </summary>
        private BACAccount bacAccount;

        internal BACAccount BacAccount { get { return bacAccount; } }

        public string Name { get { return bacAccount.AcctName; } }

        public string Iban { get { return bacAccount.IBAN; } }

        public string Bic { get { return bacAccount.BIC; } }

        public string Accountnumber { get { return bacAccount.AccountNumber; } }

        /// <summary>
        /// A null sub-account number becomes an empty string, so the equality test in
        /// Accounts.FindAccount always compares two strings.
        /// </summary>
        public string SubAccountnumber { get { return bacAccount.SubAccountNumber != null ? bacAccount.SubAccountNumber : string.Empty; } }

        public string Bankcode { get { return bacAccount.BankCode; } }

        public string Currency { get { return bacAccount.Currency; } }

        public string Accountholder { get { return bacAccount.NameEins; } }

        public string Accountholder2 { get { return bacAccount.NameZwei; } }

        public string CustomerId { get { return bacAccount.CustomerID; } }

        public AccountType Type { get; internal set; }

        public SupportedTransactionTypes SupportedTypes { get; protected internal set; }

        public string SepaDescriptors
        {    
            get
            {
                // Each descriptor is followed by a semicolon, the last one included: descriptors A
                // and B give "A;B;", and an empty list gives an empty string.
                string tmp = string.Empty;
                foreach (string descriptor in BacAccount.Contact.AvailableSepaDescriptors)
                {
                    tmp += descriptor + ";";
                }
                return tmp;
            }
        }

        public bool IsSecuritiesAccount
        {
            get
            {
                // True only when "HKWPD" or "DKFAF" is supported and none of "HKKAZ", "HKCAZ" or
                // "DKKKU" is. An account offering any of those three does not count as a
                // securities account. The single & evaluates both sides but gives the same result
                // as &&.
                return (SupportedTypes.Exist("HKWPD") || SupportedTypes.Exist("DKFAF")) & (!SupportedTypes.Exist("HKKAZ") && !SupportedTypes.Exist("HKCAZ") && !SupportedTypes.Exist("DKKKU"));
            }
        }

        public bool IsInsuranceAccount
        {
            get
            {
                // Same rule as IsSecuritiesAccount, with "DKVVU" or "DKVVD" as the types that must
                // be present.
                return (SupportedTypes.Exist("DKVVU") || SupportedTypes.Exist("DKVVD")) & (!SupportedTypes.Exist("HKKAZ") && !SupportedTypes.Exist("HKCAZ") && !SupportedTypes.Exist("DKKKU"));
            }
        }

        protected internal bool LoadSupportedTypes()
        {
            // The existing collection is reused and cleared, so a second call replaces the list
            // instead of appending to it.
            if (SupportedTypes == null)
            {
                SupportedTypes = new SupportedTransactionTypes();
            }
            SupportedTypes.Clear();
            foreach (BACAccount.AvailableTransaction avTransaction in bacAccount.AvailableTransactions)
            {
                // A transaction type is kept only if its parameter segment exists. The second
                // character is replaced by "I" and "S" is appended, so "HKKAZ" becomes "HIKAZS"
                // before FindOptimalBPDSegment is asked for it. A type shorter than two characters
                // makes Remove throw.
                string tmp = avTransaction.Type;
                tmp = tmp.Remove(1, 1);
                tmp = tmp.Insert(1, "I");
                tmp += "S";
                if (BacAccount.FindOptimalBPDSegment(tmp) != null)
                {
                    SupportedTypes.Add(avTransaction.Type);
                }
            }
            return true;
        }

        internal bool Assign(BACAccount account)
        {
            bacAccount = account;
            // Both steps read from bacAccount, so they must follow the assignment.
            SetAccountType(bacAccount.AccountType);

			LoadSupportedTypes();

            return true;
        }

        private void SetAccountType(int accountType)
        {
            const int unknown = 0;
            const int bank = 1;
            const int saving = 10;
            const int fixedDeposit = 20;
            const int securities = 30;
            const int loan = 40;
            const int creditCard = 50;
            const int fundPortfolio = 60;
            const int buildingSaving = 70;
            const int insurance = 80;
            const int other = 90;

            // Maps blocks of ten to a category: 35 lies in 30 to 39 and becomes
            // AccountType.Portfolio. 0, negative values and anything above 99 end as Unknown.
            if (accountType == unknown)
                Type = AccountType.Unknown;
            else if (accountType >= bank && accountType <= 9)
                Type = AccountType.Bank;
            else if (accountType >= saving && accountType <= 19)
                Type = AccountType.Saving;
            else if (accountType >= fixedDeposit && accountType <= 29)
                Type = AccountType.FixedDeposit;
            else if (accountType >= securities && accountType <= 39)
                Type = AccountType.Portfolio;
            else if (accountType >= loan && accountType <= 49)
                Type = AccountType.Loan;
            else if (accountType >= creditCard && accountType <= 59)
                Type = AccountType.CreditCard;
            else if (accountType >= fundPortfolio && accountType <= 69)
                Type = AccountType.FundPortfolio;
            else if (accountType >= buildingSaving && accountType <= 79)
                Type = AccountType.BuildingSaving;
            else if (accountType >= insurance && accountType <= 89)
                Type = AccountType.Insurance;
            else if (accountType >= other && accountType <= 99)
                Type = AccountType.Other;
            else
                Type = AccountType.Unknown;
        }
    }
}
