#pragma warning disable CS0612 // Typ oder Element ist veraltet
namespace Lannetra.Components.OnlineBanking
{
    using DDBAC.Net;
    using System.IO;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Defines a template for a Banking.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("AE1BE700-9F04-4ED6-94E6-394DC9F06323")]
    [ProgId("OnlineBanking.Banking")]
    public class Banking : IBanking
    {
        /// <summary>
        /// Kept here and pushed to the dialog data provider, which exists only after GetContacts.
        /// </summary>
        private bool shortWizard;
        /// <summary>
        /// Created and bound to the providers on the first GetContacts call; later calls reuse it.
        /// </summary>
        private Contacts contacts;

        public bool PrivateContacts { get; set; }

        /// <summary>
        /// True only while ShowContactWizard or ShowContactsConsole is running a library dialog.
        /// </summary>
        internal bool ExternalMode { get; set; }
        internal static Banking banking;

        /// <summary>
        /// Defines an instance of banking.
        /// </summary>
        public Banking()
            : base()
        {
            PrivateContacts = false;
            ExternalMode = false;
            // May change the process's current directory; see SetScreenScrapingDirectory.
            SetScreenScrapingDirectory();
            // The last Banking constructed replaces any earlier one as the shared instance.
            Banking.BankingInstance = this;
        }
        internal static Banking BankingInstance { get => banking; set => banking = value; }
        #region public interface

        public Contacts GetContacts(string xml)
        {
            // Providers are registered with the library only once; later calls just reload the
            // same Contacts object.
            if (contacts == null)
            {
                contacts = new Contacts();

                BACBanking.ContactDataProvider = new ContactDataProvider
                {
                    Banking = this,
                    Contacts = contacts
                };

                DialogDataProvider dialogDataProvider = new DialogDataProvider(this, contacts);
                if (dialogDataProvider != null)
                {
                    BACBanking.DialogDataProvider = dialogDataProvider;
                    // Applies a ShortWizard value that was set before any contacts existed.
                    dialogDataProvider.ShortWizard = ShortWizard;
                }
            }

            // Every call reloads from xml, including the empty string passed by ShowContactWizard.
            contacts.Load(xml);

            return contacts;
        }

        public BankInfo FindByBankcode(string bankCode)
        {
            return BankInfo.FindByBankcode(bankCode);
        }

        public LoyaltyPrograms LoyaltyPrograms
        {
            get { return BankInfo.LoyaltyPrograms; }
        }

        public Contact ShowContactWizard(System.IntPtr parentWindow)
        {
            if (contacts == null)
            {
                // Registers the providers before the library opens its wizard.
                GetContacts(string.Empty);
            }
            ExternalMode = true;
            Contact newContact = new Contact();
            // Blocks until the wizard closes; only an OK result loads the new contact and adds it
            // to the list.
            BACDialogResults result = newContact.BacContact.NewWizard(parentWindow);
            if (result == BACDialogResults.DialogResultOK)
            {
                newContact.Load();
                contacts.Add(newContact);
                ExternalMode = false;
                return newContact;
            }
            ExternalMode = false;
            return null;
        }

        public void ShowContactsConsole(System.IntPtr parentWindow)
        {
            ExternalMode = true;
            BACBanking.RunContactsCPL(parentWindow);
            ExternalMode = false;
        }

        public bool LoggingHbci
        {
            get
            {
                // The trace flags live in BACConfig, so they apply to the whole process.
                return BACConfig.IsTraceOn;
            }
            set
            {
                BACConfig.IsTraceOn = value;
            }
        }

        public bool LoggingScreenScraping
        {
            get
            {
                return BACConfig.IsScraperTraceOn;
            }
            set
            {
                BACConfig.IsScraperTraceOn = value;
            }
        }

        public bool ShortWizard
        {
            get
            {
                return shortWizard;
            }
            set
            {
                shortWizard = value;
                // Before GetContacts there is no provider; GetContacts applies the stored value
                // instead.
                if (contacts != null)
                {
                    var dialgoDataProvider = BACBanking.DialogDataProvider as DialogDataProvider;
                    if (dialgoDataProvider != null)
                    {
                        dialgoDataProvider.ShortWizard = shortWizard;
                    }
                }
            }
        }

        public string VersionDDBAC
        {
            get
            {
                return BACBanking.ApplicationVersion;
            }
        }

        public string ProductName
        {
            get
            {
                return BACBanking.ProductName;
            }
        }

        public string ProductVersion
        {
            get
            {
                return BACBanking.ProductVersion;
            }
        }

        public string DataDirectory
        {
            get
            {
                return BACConfig.DataDir;
            }
            set
            {
                BACConfig.DataDir = value;
            }
        }

        public string LogFile
        {
            get
            {
                return BACConfig.FinTSLogFile;
            }
        }

        public string LogFileName
        {
            get
            {
                return BACConfig.FinTSLogFileName;
            }
        }

        public bool FloatingOpticalTanWindow
        {
            get
            {
                return BACConfig.FloatingOptTanWindow;
            }
        }

        public string OpticalTanExecutable
        {
            get
            {
                return BACConfig.OptTanExecutable;
            }
        }

        public bool SupportAllScrapers
        {
            get
            {
                return BACConfig.SupportAllScrapers;
            }
        }

        public bool UseInternalDialogs
        {
            get
            {
                return BACConfig.UseInternalDialogs;
            }
        }

        public string WebScrapingDir
        {
            get
            {
                return BACConfig.WebScrapingDir;
            }
        }

        public bool AdjustWizardStyle { get; set; }
    #endregion
    #region internal
        /// <summary>
        /// Searches the direct subdirectories of the current working directory for the first one
        /// whose name contains "DDBAC". That directory becomes both the process's current directory
        /// and the scraper directory, and the search stops. When none matches, both stay as they
        /// were. Because the current directory moves, the next Banking searches from the matched
        /// directory.
        /// </summary>
        private void SetScreenScrapingDirectory()
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(Directory.GetCurrentDirectory());
            foreach (var item in directoryInfo.GetDirectories("*.*"))
            {
                if (item.Name.Contains("DDBAC"))
                {
                    Directory.SetCurrentDirectory(item.FullName);
                    BACScrapers.ScraperDirectory = item.FullName;
                    return;
                }
            }
        }

        public void SetProductNameAndVersion(string product, string version)
        {
            BACBanking.SetProductNameAndVersion(product, version);
        }
        #endregion
    }
}
