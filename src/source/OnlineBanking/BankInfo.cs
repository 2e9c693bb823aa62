/*
 * Presents a bank's entry from the library's bank data as read-only COM properties, with
 * resource-text fallbacks for field labels. Banking.FindByBankcode and Contact.Parameters create
 * instances around a BACBankDataV2. Contact's Parameters setter later reads BankData back out, so
 * the wrapped record passes between the contact and bank views. Connection availability comes from
 * the length of each connection list, and PIN bounds come from the per-media parameter set, with
 * -1 when none exists.
 */
using DDBAC.Net;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.BankInfo")]
    [Guid("85C14185-2A8D-11D7-A866-905E2AA3DD33")]
    public class BankInfo : IBankInfo
    {
        internal BankInfo(BACBankDataV2 bankInfo)
        {
            BankData = bankInfo;
        }

        #region Properties for reading from XML file
        /// <summary>
        /// The wrapped bank record, which every property reads on demand. Contact also reads it
        /// when a Parameters object is assigned back to a contact.
        /// </summary>
        internal BACBankDataV2 BankData
        {
            get;
            set;
        }

        [ComVisible(false)]
        public string DefaultCustomerIDName
        {
            get
            {
                // The bank's own customer-ID label wins. A null or empty IdentifierKT falls back
                // to the embedded resource text, which is itself empty when the resource is
                // missing.
                if (string.IsNullOrEmpty(BankData.IdentifierKT))
                {
                    return Utilities.GetResourceFile("DEFAULTCUSTOMERIDNAME.txt");
                }
                return BankData.IdentifierKT;
            }
        }

        [ComVisible(false)]
        public string DefaultUserIDName
        {
            get
            {
                // Unlike the customer label, this never consults the bank record.
                return Utilities.GetResourceFile("DEFAULTUSERIDNAME.txt");
            }
        }

        [ComVisible(false)]
        public string Bankname
        {
            get
            {
                return BankData.Bankname;
            }
        }

        [ComVisible(false)]
        public string BankCode
        {
            get
            {
                return BankData.Bankcode;
            }
        }

        [ComVisible(false)]
        public string CountryCode
        {
            get
            {
                return BankData.Ctry;
            }
        }

        [ComVisible(false)]
        public string BIC
        {
            get
            {
                return BankData.BIC;
            }
        }

        [ComVisible(false)]
        public string ConnectionBankcode
        {
            get
            {
                return BankData.ConnectionBankCode;
            }
        }
        [ComVisible(false)]
        public bool HasPinTanConnection
        {
            get
            {
                // Each Has...Connection property treats a null list like an empty one: both give
                // false, and one or more entries give true.
                if (BankData.PinTanConnections == null)
                    return false;

                return (BankData.PinTanConnections.Count > 0);
            }
        }

        [ComVisible(false)]
        public bool HasChipcardConnection
        {
            get
            {
                if (BankData.ChipcardConnections == null)
                    return false;

                return (BankData.ChipcardConnections.Count > 0);
            }
        }

        [ComVisible(false)]
        public bool HasKeyFileConnection
        {
            get
            {
                if (BankData.DateiConnections == null)
                    return false;

                return (BankData.DateiConnections.Count > 0);
            }
        }

        [ComVisible(false)]
        public bool HasWebscrapingConnection
        {
            get
            {
                if (BankData.WebScraperConnections == null)
                    return false;

                return (BankData.WebScraperConnections.Count > 0);
            }
        }

        /// <summary>
        /// The supported FinTS versions.
        /// </summary>
        [ComVisible(false)]
        public string SupportedFinTSVersions
        {
            get
            {
                return BankData.SupportedFinTSVersions;
            }
        }

        /// <summary>
        /// The bank data as XML.
        /// </summary>
        [ComVisible(false)]
        public string Xml
        {
            get
            {
                return BankData.ToXml();
            }
        }

        #endregion

        [ComVisible(false)]
        public bool CheckAccountNumber(string accountNumber)
        {
            // The checksum is looked up by ConnectionBankCode, not BankCode, so a bank whose
            // connection code differs is checked under the connection code.
            return BACAccountNumberChecksum.CheckAccountNumberChecksum(BankData.ConnectionBankCode, accountNumber);
        }

        [ComVisible(false)]
        public string GetFinTSVersion(SecurityMediaType mediaType)
        {
            return BankData.FinTSVersion;
        }

        /// <summary>
        /// Returns the maximum length of a PIN.
        /// -1 for no limit.
        /// </summary>
        [ComVisible(false)]
        public int GetMaxPinLength(SecurityMediaType mediaType)
        {
            // A null parameter set for the media type is what yields -1 here. Otherwise the stored
            // maximum is returned as is, for example 20.
            var parms = BankData.GetParameter(mediaType);

            if(parms != null)
            {
                return parms.MaxPinLength;
            }

            return -1;
        }

        /// <summary>
        /// Returns the minimum length of a PIN.
        /// -1 for no limit.
        /// </summary>
        [ComVisible(false)]
        public int GetMinPinLength(SecurityMediaType mediaType)
        {
            var parms = BankData.GetParameter(mediaType);

            if (parms != null)
            {
                return parms.MinPinLength;
            }

            return -1;
        }

        /// <summary>
        /// Returns the language specific name for the password
        /// typically mostly depending on the banking method.
        /// </summary>
        [ComVisible(false)]
        public string GetPinLabel(SecurityMediaType mediaType)
        {
            return Utilities.GetResourceFile("PIN_TEXT.txt");
        }

        [ComVisible(false)]
        public Parameters GetParameters(SecurityMediaType mediaType)
        {
            // Creates a new Parameters object over this same BankInfo on every call, so every such
            // object sees the same BankData.
            return new Parameters(this, mediaType);
        }
    }
}
