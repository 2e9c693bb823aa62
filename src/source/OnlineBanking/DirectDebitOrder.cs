/*
 * Wraps one SEPA direct debit from the library (BankDebit) as a COM object with read-write fields
 * for the debtor, amount, reference and mandate data. Most properties map one-to-one onto
 * BankDebit members under different names. The mandate fields exist only on BankDebitV30, so for
 * any other BankDebit type they read defaults and ignore writes.
 */
using DDBAC.Net;
using DDBAC.Net.FinTS.SEPA.Objects;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.DirectDebitOrder")]
    [Guid("8E292B54-CEC4-4A53-883F-36C26E37AA35")]
    public class DirectDebitOrder : BaseObject, IDirectDebitOrder
    {
        public DirectDebitOrder()
        {
            // A COM-created order gets whatever BankDebit the library's factory returns. Whether
            // that is a BankDebitV30 decides whether the mandate properties take effect.
            Order = BankDebitFacade.CreateBankDebit();
        }

        internal DirectDebitOrder(BankDebit order)
        {
            Order = order;
        }

        /// <summary>
        /// The wrapped library debit, whose runtime type the mandate properties check.
        /// </summary>
        internal BankDebit Order { get; private set; }

        #region Properties

        [ComVisible(false)]
        public string Name
        {
            get
            {
                // Name, Iban and Bic describe the debtor and map to DebitorName, DebitorIban and
                // DebitorBic.
                return Order.DebitorName;
            }
            set
            {
                Order.DebitorName = value;
            }
        }

        [ComVisible(false)]
        public string Iban
        {
            get
            {
                return Order.DebitorIban;
            }
            set
            {
                Order.DebitorIban = value;
            }
        }

        [ComVisible(false)]
        public string Bic
        {
            get
            {
                return Order.DebitorBic;
            }
            set
            {
                Order.DebitorBic = value;
            }
        }

        [ComVisible(false)]
        public decimal Amount
        {
            get
            {
                return Order.Amount;
            }
            set
            {
                // Stored as decimal here. COM clients pass it as CURRENCY, as IDirectDebitOrder
                // declares.
                Order.Amount = value;
            }
        }

        [ComVisible(false)]
        public string Currency
        {
            get
            {
                return Order.Currency;
            }
            set
            {
                Order.Currency = value;
            }
        }

        [ComVisible(false)]
        public string EndToEndId
        {
            get
            {
                return Order.EndToEndId;
            }
            set
            {
                Order.EndToEndId = value;
            }
        }

        [ComVisible(false)]
        public string Purpose
        {
            get
            {
                // Purpose maps to the library's UstrdRmtInf field.
                return Order.UstrdRmtInf;
            }
            set
            {
                Order.UstrdRmtInf = value;
            }
        }

        [ComVisible(false)]
        public string PurposeCode
        {
            get
            {
                return Order.PurposeCode;
            }
            set
            {
                Order.PurposeCode = value;
            }
        }

        [ComVisible(false)]
        public bool Accepted
        {
            get
            {
                // Read-only here, with no setter in this wrapper.
                return Order.Accepted;
            }
        }

        [ComVisible(false)]
        public string MandateId
        {
            get
            {
                // An order that isn't V30 reads an empty mandate ID and drops writes silently.
                if ((Order as BankDebitV30) != null)
                    return (Order as BankDebitV30).MndtId;
                return string.Empty;
            }
            set
            {
                if ((Order as BankDebitV30) != null)
                    (Order as BankDebitV30).MndtId = value;
            }
        }

        [ComVisible(false)]
        public DateTime MandateDate
        {
            get
            {
                if ((Order as BankDebitV30) != null)
                    return (Order as BankDebitV30).DtOfSgntr;
                // Without a BankDebitV30 the date reads as the current local time, so two reads
                // differ and nothing is stored.
                return DateTime.Now;
            }
            set
            {
                if ((Order as BankDebitV30) != null)
                    (Order as BankDebitV30).DtOfSgntr = value;
            }
        }

        [ComVisible(false)]
        public string CreditorId
        {
            get
            {
                if ((Order as BankDebitV30) != null)
                    return (Order as BankDebitV30).CdtrId;
                // Follows the same V30-only rule as MandateId: an empty string on read, and writes
                // are ignored otherwise.
                return string.Empty;
            }
            set
            {
                if ((Order as BankDebitV30) != null)
                    (Order as BankDebitV30).CdtrId = value;
            }
        }

        [ComVisible(false)]
        public bool AmdmntInd
        {
            get
            {
                // AmdmntInd and the Orgnl... properties map to members of BankDebit itself, not
                // only of V30, so they take effect for any order type.
                return Order.AmdmntInd;
            }
            set
            {
                Order.AmdmntInd = value;
            }
        }

        [ComVisible(false)]
        public string OrgnlMndtId
        {
            get
            {
                return Order.OriginalMandateId;
            }
            set
            {
                Order.OriginalMandateId = value;
            }
        }

        [ComVisible(false)]
        public string OrgnlDbtrAcctIban
        {
            get
            {
                return Order.OriginalDebitorIban;
            }
            set
            {
                Order.OriginalDebitorIban = value;
            }
        }

        [ComVisible(false)]
        public string OrgnlDbtrAgt
        {
            get
            {
                return Order.OriginalDebitorBic;
            }
            set
            {
                Order.OriginalDebitorBic = value;
            }
        }

        [ComVisible(false)]
        public string PstlAdrCtry
        {
            get
            {
                // PstlAdrCtry and PstlAdrLine set the debtor's country and address line.
                return Order.DebitorCountry;
            }
            set
            {
                Order.DebitorCountry = value;
            }
        }

        [ComVisible(false)]
        public string PstlAdrLine
        {
            get
            {
                return Order.DebitorAdressLine;
            }
            set
            {
                Order.DebitorAdressLine = value;
            }
        }

        #endregion
    }
}
