/*
 * Wraps a library contact (BAContactBase) and exposes its identity fields, security settings,
 * accounts and TAN media to COM. Most properties read or write the library object directly.
 * Accounts, TanMedien and SecurityFunctions build new wrapper objects on every read, and their
 * setters unwrap the library objects back out. Persistence, synchronization and authentication are
 * single calls into the library contact.
 */
using DDBAC.Net;
using System.Linq;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.Contact")]
    [Guid("E273A7B0-2BA2-11D7-A866-905E2AA3DD33")]
    public class Contact : BaseObject, IContact
    {
        /// <summary>
        /// The wrapped library contact. It is read by Connection.Connect, by Contacts when deleting
        /// or writing XML, and by the Actions objects handed out here.
        /// </summary>
        internal BAContactBase BaContact { get; private set; }

        public Contact()
        {
            // A COM-created contact starts as an empty library contact with its own wizard, set up
            // in CREATE mode, the same mode Banking.ShowContactWizard uses.
            BaContact = new BAContactBase();
            BaContact.ContactWizard = new ContactWizard();
            BaContact.ContactWizard.Init(ContactWizard.RunMode.CREATE);
        }

        internal Contact(BAContactBase contact)
        {
            BaContact = contact;
        }
        #region Properties

        [ComVisible(false)]
        public string Name
        {
            get { return BaContact.Name; }
            set { BaContact.Name = value; }
        }

        [ComVisible(false)]
        public string Bankcode
        {
            get { return BaContact.Bankcode; }
            set { BaContact.Bankcode = value; }
        }

        [ComVisible(false)]
        public string ConnectionBankcode
        {
            get { return BaContact.ConnectionBankcode; }
            set { BaContact.ConnectionBankcode = value; }
        }

        [ComVisible(false)]
        public string Bankname
        {
            get { return BaContact.Bankname; }
        }

        [ComVisible(false)]
        public string UserId
        {
            get { return BaContact.UserId; }
            set { BaContact.UserId = value; }
        }

        [ComVisible(false)]
        public string CustomerId
        {
            get
            {
                return BaContact.CustomerId;
            }
            set
            {
                BaContact.CustomerId = value;
            }
        }

        [ComVisible(false)]
        public bool IsPersistant
        {
            get
            {
                return BaContact.ContactIsPersistant;
            }
        }

        [ComVisible(false)]
        public bool NeedSynchronization
        {
            get
            {
                // A contact that isn't persisted never reports a need to synchronize, whatever the
                // library flag says.
                if (this.IsPersistant)
                    return BaContact.NeedSynchronisation;
                return false;
            }
        }

        [ComVisible(false)]
        public Actions Actions
        {
            // Each read returns a new Actions over the same library contact, so its flags are read
            // from the contact at call time.
            get { return new Actions { Contact = BaContact }; }
        }

        [ComVisible(false)]
        public SupportedTransactionTypes SupportedTypes
        {
            get { return new SupportedTransactionTypes(); }
        }

        /// <summary>
        /// Specifies the security media type of this contact.
        /// </summary>
        [ComVisible(false)]
        public SecurityMediaType SecurityType
        {
            get
            {
                return BaContact.SecurityProceduretype;
            }
        }

        /// <summary>
        /// Returns the account list of this contact or null.
        /// </summary>
        [ComVisible(false)]
        public Accounts Accounts
        {
            get
            {
                // Builds a new Accounts wrapper on each read. It is null when the library has no
                // account list, and an empty list gives an empty collection.
                if (BaContact.Accounts != null)
                    return new Accounts(BaContact.Accounts);
                else
                    return null;
            }
        }

        [ComVisible(false)]
        public Parameters Parameters
        {
            get
            {
                // Builds a BankInfo around the contact's bank record and pairs it with this
                // contact's security media type.
                return new Parameters(new BankInfo(BaContact.BankInfo), SecurityType);
            }
            set
            {
                // Copies the bank record and the HBCI version out of the given Parameters; passing
                // null throws NullReferenceException.
                BaContact.BankInfo = value.BankInfo.BankData;
                BaContact.AllowedFinTSVersions = value.HbciVersion;
            }
        }

        [ComVisible(false)]
        public SecurityFunctions SecurityFunctions
        {
            get
            {
                if (BaContact.Supported2StepProcedures != null)
                    return new SecurityFunctions(BaContact.Supported2StepProcedures, this.BaContact.Securityfunction);
                else
                    return null;
            }
            set
            {
                // Stores the Bezeichnung of the entry at CurrentIndex as the active function, then
                // replaces the list itself; passing null throws NullReferenceException.
                BaContact.Securityfunction = value.GetItem(value.CurrentIndex).Bezeichnung;
                BaContact.Supported2StepProcedures = value.BACSecurityfunctions;
            }
        }

        [ComVisible(false)]
        public TanMedien TanMedien
        {
            get
            {
                if (BaContact.TanMedienList != null)
                {
                    var tanMedien = new TanMedien();
                    // Each TanMedium gets this Contact as its back-reference and keeps the library
                    // list's order.
                    foreach (BACTanMedium bacTanMedium in BaContact.TanMedienList)
                        tanMedien.Add(new TanMedium(this, bacTanMedium));
                    return tanMedien;
                }
                else
                    return null;
            }
            set
            {
                // Null is passed on as null. Otherwise the wrapped library media are extracted in
                // order, and any stored item that isn't a TanMedium makes Cast throw
                // InvalidCastException once the sequence is enumerated.
                BaContact.SetBacTanMedienList(value != null ? value.GetBaseObjects.Cast<TanMedium>().Select(tm => tm.BacTanMedium).AsEnumerable() : null);
            }
        }

        [ComVisible(false)]
        public string DefaultSecurityFunction
        {
            get
            {
                return BaContact.DefaultSecurityfunction;
            }
        }

        [ComVisible(false)]
        public string TanMediumDescription
        {
            get
            {
                if (BaContact.SelectedTanMedium != null)
                {
                    return BaContact.SelectedTanMedium.DisplayString;
                }

                // Returns an empty string, not null, when no TAN medium is selected.
                return string.Empty;
            }
        }

        #endregion
        [ComVisible(false)]
        public bool Create(System.IntPtr windowHandle, SecurityMediaType type, string pin, bool showWizard)
        {
            return BaContact.Create(windowHandle, type, pin, showWizard);
        }

        [ComVisible(false)]
        public bool Synchronize(System.IntPtr parentWindow)
        {
            return BaContact.Synchronize(parentWindow);
        }

        [ComVisible(false)]
        public bool Synchronize(string pin)
        {
            // Synchronizes without a parent window, passing null as the window argument, for
            // callers that have only the PIN.
            return BaContact.Synchronize(null, pin);
        }

        public bool Authenticate(string pin)
        {
            return BaContact.Authenticate(pin);
        }

        /// <summary>
        /// Saves this contact in the to the contact file in the data directory.
        /// If a contact with the same name already exists in the file, it will be overwritten.
        /// </summary>
        public bool Save()
        {
            return BaContact.Save();
        }

        /// <summary>
        /// Saves this contact as default contact in the to the contact file in the data directory.
        /// </summary>
        public bool SaveDefaultContact(SecurityMediaType type)
        {
            return BaContact.SaveDefaultContact(type);
        }
    }
}
