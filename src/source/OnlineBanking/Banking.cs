/*
 * Entry point for COM clients into library-wide banking functions: bank lookup, contact loading,
 * wizard dialogs, logging switches, paths and product identity. Every member forwards to static
 * members of BABase, so state set through one Banking instance is visible through every other, and
 * nothing is kept in the instance itself. Results that are library objects are wrapped in this
 * assembly's types (BankInfo, Contact, Contacts) before they are returned.
 */
using DDBAC.Net;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Supports all general functions for banking.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.Banking")]
    [Guid("37B6598B-22D9-4F1E-B6B1-EE7A3450CC04")]
    public class Banking : IBanking
    {
        /// <summary>
        /// Returns the bank information for a given bankCode or null.
        /// </summary>
        public BankInfo FindByBankcode(string bankCode)
        {
            // Each successful lookup yields a new BankInfo wrapper, so two calls with the same
            // code return distinct objects.
            var info = BABase.FindByBankcode(bankCode);

            if (info != null)
            {
                return new BankInfo(info);
            }

            return null;
        }

        /// <summary>
        /// Get available loyaltyprograms
        /// </summary>
        public LoyaltyPrograms LoyaltyPrograms { get { return new LoyaltyPrograms(); } }

        /// <summary>
        /// Specifies if the private contacts are used.
        /// </summary>
        public bool PrivateContacts
        {
            get
            {
                // A static library switch: the value is held by BABase, not by this instance.
                return BABase.PrivateContacts;
            }
            set
            {
                BABase.PrivateContacts = value;
            }
        }

        /// <summary>
        /// Creates the contacts from an XML string.
        /// </summary>
        public Contacts GetContacts(string xml)
        {
            // Parsing happens in the Contacts constructor, which starts the library's contact
            // manager before reading the XML. A null parse result gives an empty collection.
            return new Contacts(xml);
        }

        /// <summary>
        /// Shows the contactwizard. Returns a contact or null.
        /// </summary>
        public Contact ShowContactWizard(IntPtr parentWindow)
        {
            // A fresh wizard is built for each call, and Init runs before the wizard is handed to
            // the library so that it starts in CREATE mode.
            var wizard = new ContactWizard();
            wizard.Init(ContactWizard.RunMode.CREATE);
            var bacContact = BABase.ShowContactWizard(parentWindow, wizard);

            if (bacContact != null)
            {
                return new Contact(bacContact);
            }

            return null;
        }

        /// <summary>
        /// Shows the contactconsole.
        /// </summary>
        public void ShowContactsConsole(IntPtr parentWindow)
        {
            BABase.ShowContactsConsole(parentWindow);
        }

        /// <summary>
        /// Logging for the HBCI interface on/off
        /// </summary>
        public bool LoggingHbci
        {
            get
            {
                return BABase.LoggingHbci;
            }
            set
            {
                BABase.LoggingHbci = value;
            }
        }

        /// <summary>
        /// Logging for screenscraping on/off
        /// </summary>
        public bool LoggingScreenScraping
        {
            get
            {
                // The COM name LoggingScreenScraping maps to the library's LoggingWebScraping
                // switch.
                return BABase.LoggingWebScraping;
            }
            set
            {
                BABase.LoggingWebScraping = value;
            }
        }

        public string VersionDDBAC
        {
            get
            {
                return BABase.VersionDDBAC;
            }
        }

        public string ProductName
        {
            get
            {
                return BABase.ProductName;
            }
        }

        public string ProductVersion
        {
            get
            {
                return BABase.ProductVersion;
            }
        }

        public string DataDirectory
        {
            get
            {
                return BABase.DataDirectory;
            }
            set
            {
                // Writes the library's data directory, which Contact.Save names as the location of
                // the contact file.
                BABase.DataDirectory = value;
            }
        }

        public string LogFile
        {
            get
            {
                return BABase.LogFile;
            }
        }

        public string LogFileName
        {
            get
            {
                return BABase.LogFileName;
            }
        }

        /// <summary>
        /// The properties from here to WebScrapingDir are read-only views of library settings and
        /// can't be changed through this interface.
        /// </summary>
        public bool FloatingOpticalTanWindow
        {
            get
            {
                return BABase.FloatingOpticalTanWindow;
            }
        }

        public string OpticalTanExecutable
        {
            get
            {
                return BABase.OpticalTanExecutable;
            }
        }

        public bool SupportAllScrapers
        {
            get
            {
                return BABase.SupportAllScrapers;
            }
        }

        public bool UseInternalDialogs
        {
            get
            {
                return BABase.UseInternalDialogs;
            }
        }

        public string WebScrapingDir
        {
            get
            {
                return BABase.WebScrapingDir;
            }
        }

        public bool AdjustWizardStyle
        {
            get
            {
                return BABase.AdjustWizardStyle;
            }
            set
            {
                BABase.AdjustWizardStyle = value;
            }
        }

        public bool ShortWizard
        {
            get
            {
                return BABase.ShortWizard;
            }
            set
            {
                BABase.ShortWizard = value;
            }
        }

        /// <summary>
        /// Sets the productname and -version to use for FinTS
        /// communications.
        /// </summary>
        public void SetProductNameAndVersion(string product, string version)
        {
            // Passes both strings straight to the library, with no validation or trimming here.
            BABase.SetProductNameAndVersion(product, version);
        }
    }
}
