/*
 * Wraps one DDBAC.Net BACBankInfo record and derives from it which connection kinds a bank offers,
 * the connection object for each kind, its parameters and the PIN rules shown to the user.
 * Instances come only from FindByBankcode, which first maps a numeric code back to its "LYT-" key
 * through the fixed loyalty program table. GetBankcode maps in the other direction, and
 * ConnectionBankcode reuses the reverse mapping. Chip card and key file share the bank's FinTS
 * connection and are told apart by its supported RDH versions. The Has properties,
 * GetBankConnection and GetParameters all depend on that split.
 */
namespace Lannetra.Components.OnlineBanking
{
    using System.Runtime.InteropServices;
    using DDBAC.Net;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C7180291-1CFE-4E83-93D8-15495AB5D671")]
    [ProgId("OnlineBanking.BankInfo")]
    public class BankInfo : IBankInfo
    {
        /// <summary>
        /// Assigned once by FindByBankcode; every instance member reads from it.
        /// </summary>
        private BACBankInfo bacBankInfo;

        /// <summary>
        /// Private, so instances exist only through FindByBankcode with a record already set.
        /// </summary>
        private BankInfo() { }

        /// <summary>
        /// Builds a fresh table on each call, mapping each "LYT-" key to its numeric code.
        /// GetConnectionBankcode compares these codes as exact strings.
        /// </summary>
        private static Dictionary<string, string> GetDefaultLoyaltyPrograms()
        {
            return new Dictionary<string, string>{
                                {"LYT-PAYB",        "01002000" },
                                {"LYT-BAHNBONUS",   "01003004" },
                                {"LYT-BAHNCOMFORT", "01003003" },
                                {"LYT-DEUC",        "01002001" },
                                {"LYT-PAPI",        "01005000" },
                                {"LYT-CLUS",        "01005001" },
                                {"LYT-TCHI",        "01005002" },
                                {"LYT-VODA",        "01005003" },
                                {"LYT-WEBM",        "01005004" },
                                {"LYT-FLYB",        "01005005" }
                };
        }
        #region public

        /// <summary>
        /// Both names come from static BACBankInfo members, so they are the same for every
        /// instance.
        /// </summary>
        public string DefaultCustomerIDName { get { return BACBankInfo.DefaultCustomerIDName; } }
        public string DefaultUserIDName { get { return BACBankInfo.DefaultUserIDName; } }

        public string Bankname
        {
            get
            {
                return bacBankInfo.Bankname;
            }
        }

        public string BankCode
        {
            get
            {
                return bacBankInfo.BankCode;
            }
        }

        public string CountryCode
        {
            get
            {
                return bacBankInfo.CountryCode;
            }
        }

        public string BIC
        {
            get
            {
                return bacBankInfo.BIC;
            }
        }

        public string ConnectionBankcode
        {
            get
            {
                // A non-empty UseBlz wins. Otherwise a bank code found among the table's numeric
                // values is replaced by its "LYT-" key, and any other code is returned unchanged.
                string blz = bacBankInfo.UseBlz;
                if (string.IsNullOrEmpty(bacBankInfo.UseBlz))
                {
                    blz = GetConnectionBankcode(this.BankCode);
                }

                return blz;
            }
        }

        public bool HasPinTanConnection
        {
            get
            {
                // The connection and its parameter list must both exist; a connection without
                // parameters counts as absent.
                if (bacBankInfo.PinTanConnection != null && bacBankInfo.PinTanConnection.Parameters != null)
                {
                    return true;
                }
                return false;
            }
        }

        public bool HasChipcardConnection
        {
            get
            {
                if (bacBankInfo.FinTSConnection != null && bacBankInfo.FinTSConnection.Parameters != null)
                {
                    // The RDH list is split at semicolons, and the bank counts as chip card
                    // capable if any entry is outside the four key-file entries. "RDH:2;RDH:5"
                    // therefore makes both this property and HasKeyFileConnection true. An empty
                    // list string splits into one empty entry, which also counts.
                    string[] rdhTypes = bacBankInfo.FinTSConnection.SupportedRdhVersionsAsString.Split(';');
                    foreach (string rdhType in rdhTypes)
                    {
                        // Alle Verfahren die die Schlüsseldatei erstellen, sind nicht relevant für den Chipkarten-Treiber
                        if (rdhType != "RDH:1" && rdhType != "RDH:2" && rdhType != "RDH:10" && rdhType != "RAH:10")
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public bool HasKeyFileConnection
        {
            get
            {
                if (bacBankInfo.FinTSConnection != null && bacBankInfo.FinTSConnection.Parameters != null)
                {
                    // True as soon as one entry equals one of the four key-file entries, the exact
                    // complement of the test in HasChipcardConnection.
                    string[] rdhTypes = bacBankInfo.FinTSConnection.SupportedRdhVersionsAsString.Split(';');
                    foreach (string rdhType in rdhTypes)
                    {
                        if (rdhType == "RDH:1" || rdhType == "RDH:2" || rdhType == "RDH:10" || rdhType == "RAH:10")
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public bool HasWebscrapingConnection
        {
            get
            {
                if (bacBankInfo.WebscrapingConnection != null && bacBankInfo.WebscrapingConnection.Parameters != null)
                {
                    // These two bank codes report no web scraping even when the connection and its
                    // parameters exist.
                    if (bacBankInfo.BankCode.Equals("12030000"))
                    {
                        return false;
                    }
                    if (bacBankInfo.BankCode.Equals("50010517"))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        public string SupportedFinTSVersions
        {
            get
            {
                return bacBankInfo.SupportedFintsVersions;
            }
        }

        public string Xml
        {
            get
            {
                return bacBankInfo.Xml;
            }
        }

        public static bool CheckAccountNumber(string bankCode, string accountNumber)
        {
            // Static check for any bank code; the instance overload checks against this record's
            // own bank.
            return BACBankInfo.CheckAccountNumber(bankCode, accountNumber);
        }

        internal static BankInfo FindByBankcode(string bankCode)
        {
            // The requested code is first mapped to its "LYT-" key when it is a loyalty program's
            // numeric code. Null comes back when the lookup yields no record.
            BACBankInfo bacBankInfo = BACBankInfo.FindByBlz(GetConnectionBankcode(bankCode));
            if (bacBankInfo != null)
            {
                return new BankInfo { bacBankInfo = bacBankInfo };
            }
            return null;
        }

        internal static string GetBankcode(string bankcode)
        {
            // Forward mapping: a "LYT-" key is replaced by its numeric code, and any other input
            // is returned as is. A null input makes ContainsKey throw.
            string blz = bankcode;
            var programs = GetDefaultLoyaltyPrograms();
            if (programs.ContainsKey(blz))
            {
                blz = programs[bankcode];
            }
            return blz;
        }

        public bool CheckAccountNumber(string accountNumber)
        {
            return bacBankInfo.CheckAccountNumber(accountNumber);
        }

        /// <summary>
        /// Returns null for a kind the bank lacks. Chip card and key file both use FinTSConnection,
        /// but only when the matching Has property holds. Any media type not listed also yields
        /// null.
        /// </summary>
        internal BACBankConnection GetBankConnection(SecurityMediaType mediaType)
        {
            BACBankConnection bacBankConnection = null;
            switch (mediaType)
            {
                case SecurityMediaType.PinTanConnection:
                    {
                        bacBankConnection = bacBankInfo.PinTanConnection;
                        break;
                    }
                case SecurityMediaType.ChipCardConnection:
                case SecurityMediaType.KeyFileConnection:
                    {
                        if (((mediaType == SecurityMediaType.KeyFileConnection && (this.HasKeyFileConnection))
                            ||(mediaType == SecurityMediaType.ChipCardConnection && (this.HasChipcardConnection))))
                        {
                            bacBankConnection = bacBankInfo.FinTSConnection;
                        }
                        break;
                    }
                case SecurityMediaType.WebScrapingConnection:
                    {
                        bacBankConnection = bacBankInfo.WebscrapingConnection;
                        break;
                    }
            }

            return bacBankConnection;
        }

        /// <summary>
        /// A missing connection, web scraping and any unlisted type give an empty string.
        /// </summary>
        public string GetFinTSVersion(SecurityMediaType mediaType)
        {
            switch (mediaType)
            {
                case SecurityMediaType.PinTanConnection:
                    {
                        if (bacBankInfo.PinTanConnection != null)
                        {
                            return bacBankInfo.PinTanConnection.FinTSVersion;
                        }
                        break;
                    }
                case SecurityMediaType.ChipCardConnection:
                case SecurityMediaType.KeyFileConnection:
                    {
                        if (bacBankInfo.FinTSConnection != null)
                        {
                            return bacBankInfo.FinTSConnection.FinTSVersion;
                        }
                        break;
                    }
            }
            return string.Empty;
        }

        /// <summary>
        /// PIN/TAN uses the first parameter with ID "SecurityMediaDetailID" that has a non-empty
        /// default value; web scraping uses the connection's own detail ID. Chip card and key file
        /// have no field, and a missing connection or parameter also gives null.
        /// </summary>
        private BACSecurityField GetSecurityField(SecurityMediaType mediaType)
        {
            switch (mediaType)
            {
                case SecurityMediaType.PinTanConnection:
                    {
                        if (bacBankInfo.PinTanConnection != null)
                        {
                            foreach (BACContactParameter parameter in bacBankInfo.PinTanConnection.Parameters)
                            {
                                if (parameter.ID == "SecurityMediaDetailID")
                                {
                                    if (!string.IsNullOrEmpty(parameter.DefaultValue))
                                    {
                                        return BACSecurityMediaDetail.GetAuthenticationField(parameter.DefaultValue);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case SecurityMediaType.ChipCardConnection:
                case SecurityMediaType.KeyFileConnection:
                    {
                        return null;
                    }
                case SecurityMediaType.WebScrapingConnection:
                    {
                        if (bacBankInfo.WebscrapingConnection != null)
                        {
                            return BACSecurityMediaDetail.GetAuthenticationField(bacBankInfo.WebscrapingConnection.SecurityMediaDetailID);
                        }
                        break;
                    }
            }
            return null;
        }

        /// <summary>
        /// Falls back to 60 whenever no security field is available, which is the case for every
        /// chip card and key file request.
        /// </summary>
        public int GetMaxPinLength(SecurityMediaType mediaType)
        {
            switch (mediaType)
            {
                case SecurityMediaType.PinTanConnection:
                case SecurityMediaType.WebScrapingConnection:
                    {
                        BACSecurityField securityField = GetSecurityField(mediaType);
                        if (securityField != null)
                        {
                            return securityField.MaxLength;
                        }
                        break;
                    }
                case SecurityMediaType.ChipCardConnection:
                case SecurityMediaType.KeyFileConnection:
                    {
                        if (bacBankInfo.FinTSConnection != null)
                        {
                        }
                        break;
                    }
            }
            return 60;
        }

        /// <summary>
        /// Web scraping takes the field's MinLength, or 4 when that is zero or less; PIN/TAN does
        /// the same with 5. A missing field, chip card and key file all end at 5, so web scraping
        /// without a field also gives 5, not 4.
        /// </summary>
        public int GetMinPinLength(SecurityMediaType mediaType)
        {
            switch (mediaType)
            {
                case SecurityMediaType.WebScrapingConnection:
                    {
                        {
                            BACSecurityField securityField = GetSecurityField(mediaType);
                            if (securityField != null)
                            {
                                if (securityField.MinLength <= 0)
                                {
                                    return 4;
                                }
                                return securityField.MinLength;
                            }
                        }
                        break;
                    }
                case SecurityMediaType.PinTanConnection:
                    {
                        BACSecurityField securityField = GetSecurityField(mediaType);
                        if (securityField != null)
                        {
                            if (securityField.MinLength <= 0)
                            {
                                return 5;
                            }
                            return securityField.MinLength;
                        }
                        break;
                    }
                case SecurityMediaType.ChipCardConnection:
                case SecurityMediaType.KeyFileConnection:
                    {
                        if (bacBankInfo.FinTSConnection != null)
                        {
                        }
                        break;
                    }
            }
            return 5;
        }

        public string GetPinLabel(SecurityMediaType mediaType)
        {
            switch (mediaType)
            {
                case SecurityMediaType.PinTanConnection:
                case SecurityMediaType.WebScrapingConnection:
                    {
                        // This pseudo bank code gets a fixed label before the security field is
                        // consulted.
                        if (ConnectionBankcode == "LYT-PAPI")
                        {
                            return "API-Passwort";
                        }
                        else
                        {
                            // Without a security field the generic label "PIN" is used.
                            BACSecurityField securityField = GetSecurityField(mediaType);
                            if (securityField != null)
                            {
                                return securityField.Label;
                            }
                            else
                            {
                                return "PIN";
                            }
                        }
                    }
                // Key file and chip card have fixed labels; unlisted types give an empty string.
                case SecurityMediaType.KeyFileConnection:    // Password
                    return "Passphrase";
                case SecurityMediaType.ChipCardConnection:   // SecurityToken
                    return "PIN";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns null when GetBankConnection finds no connection. Otherwise it returns a new
        /// collection with one wrapper per library parameter, in library order.
        /// </summary>
        public Parameters GetParameters(SecurityMediaType mediaType)
        {
            Parameters parameters = null;

            BACBankConnection connection = GetBankConnection(mediaType);
            if (connection != null)
            {
                parameters = new Parameters();
                foreach (BACContactParameter bacParameter in connection.Parameters)
                {
                    Parameter parameter = new Parameter(false);
                    parameter.BacParameter = bacParameter;
                    parameters.Add(parameter);
                }
            }

            return parameters;
        }
        #endregion
        #region internal

        /// <summary>
        /// Builds a new collection on each read. The library's search for bank codes containing
        /// "LYT" is filtered to the keys of the default table, so a program missing from either
        /// side is left out. Each entry gets the numeric code, the display name and the "LYT-" key,
        /// in that order.
        /// </summary>
        internal static LoyaltyPrograms LoyaltyPrograms
        {
            get
            {
                LoyaltyPrograms programs = new LoyaltyPrograms();
                System.Collections.Generic.List<BACBankSearchResult> filteredBanks = BACBankInfo.FindBank("LYT", BACBankSearchFields.Bankcode, BACBankSearchOptions.Contains);
                var programDic = GetDefaultLoyaltyPrograms();
                foreach (BACBankSearchResult item in filteredBanks)
                {
                    if (programDic.ContainsKey(item.BankCode))
                    {
                        string bankName = item.Bankname;
                        // A bank name containing this marker is shown under a fixed display name
                        // instead.
                        if (bankName.IndexOf("(Air France)") >= 0)
                        {
                            bankName = "Flying Blue";
                        }
                        programs.Add(new LoyaltyProgram(programDic[item.BankCode], bankName, item.BankCode));
                    }
                }

                return programs;
            }
        }

        /// <summary>
        /// Reverse lookup: returns the first "LYT-" key whose numeric code equals bankcode, or
        /// bankcode itself when none does.
        /// </summary>
        private static string GetConnectionBankcode(string bankcode)
        {
            string blz = bankcode;
            foreach (var prog in GetDefaultLoyaltyPrograms())
            {
                if (bankcode == prog.Value)
                {
                    blz = prog.Key;
                    break;
                }
            }
            return blz;
        }
        #endregion
    }
}
