/*
 * Wraps the DDBAC banking library's contact, dialog and security objects in COM-visible classes. A
 * Contact holds a BACContact and keeps cached views of it: security media type, bank parameters,
 * supported segment types, security functions, TAN media and accounts. Load rebuilds these views
 * and runs again from the wrapping constructor, XML loading, synchronization and saving from a
 * BACContact. Connection authenticates a Contact to get a security medium, opens a bank/user
 * parameter query dialog and collects its bank notices, always calling Disconnect first. Contacts
 * keeps the list of wrappers and converts it to and from XML, while ContactDataProvider and
 * DialogDataProvider answer the library's callbacks: when Banking.PrivateContacts is set, contacts
 * are read and written through this list, and wizard pages can be skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;
using DDBAC.Net;
using DDBAC.Net.UI;

namespace Lannetra.Components.OnlineBanking
{
  #region Connection

  /// <summary>
  /// Holds one session for one contact: a security medium from authentication plus an open dialog.
  /// IsConnected and Connect's return value both depend only on the security medium.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.ProgId("OnlineBanking.Connection")]
  [System.Runtime.InteropServices.Guid("148D447A-2F45-4560-844F-9C461BE4F7B1")]
  public class Connection : IConnection
  {
    /// <summary>
    /// Comes from Contact.Connect and is disposed by Disconnect; a non-null value is what counts as
    /// connected.
    /// </summary>
    internal IBACSecurity SecurityMedium { get; private set; }
    /// <summary>
    /// Connect only builds a dialog while this is null, and its own Disconnect call clears it
    /// first.
    /// </summary>
    internal BACDialog BankDialog { get; set; }

    public Contact Contact { get; private set; }
    /// <summary>
    /// Holds the notice texts of the last dialog, joined by newlines; Disconnect resets it to
    /// empty.
    /// </summary>
    public string BankNotices { get; protected set; }
    /// <summary>
    /// When set, Connect builds a simulation ticket from this log file instead of using the shared
    /// ticket.
    /// </summary>
    public string SimulationFile { get; set; }

    public bool Connect(Contact contact, string pin, IntPtr parentWindow)
    {
      // Releases any earlier dialog and security medium first, so a second Connect starts with
      // empty notices and no older session left open.
      Disconnect();
      Contact = contact;
      // An empty or null pin makes Contact.Connect show the authentication UI owned by
      // parentWindow.
      SecurityMedium = Contact.Connect(pin, parentWindow);

      if (BankDialog == null)
      {
        BACTicket ticket = null;

        // In replay mode the parsed log becomes the simulation data of a new ticket, so the
        // dialog's answers come from the file.
        if (!string.IsNullOrEmpty(SimulationFile))
        {
          DDBAC.Net.BACLogParser logParser = new BACLogParser();
          logParser.LoadFile(SimulationFile);
          ticket = new BACTicket();
          ticket.Simulation = new BACSimulation();
          ticket.Simulation.SimulationData = logParser;
        }
        else
        {
          // Without a simulation file, the library-wide ticket is used, or a new one when none is
          // set.
          ticket = BACBanking.Ticket;
          if (ticket == null)
            ticket = new BACTicket();
        }
        
        BankDialog = new BACDialog(Contact.BacContact, null, SecurityMedium, ticket);
        BankDialog.ParentHandle = parentWindow;
        // Opens the dialog with a bank/user parameter query for the customer ID. An error severity
        // makes Connect throw with the library's display text, and the dialog and security medium
        // stay assigned until the next Disconnect.
        var ergMsg = BankDialog.BeginDialog(BACDialogTypes.BPD_UPP_Query, Contact.BacContact.CustomerID, null);
        if (ergMsg.ResultSeverity == BACMessageStatus.DDBAC_Error)
        {
          throw new BACException(ergMsg.ResultDisplayString);
        }

        // A newline is added only once BankNotices already has text, so notices "A" and "B" give
        // "A\nB".
        foreach (BACBankNotice notice in BankDialog.BankNotices)
        {
          if (!String.IsNullOrEmpty(BankNotices))
            BankNotices += "\n";
          BankNotices += notice.Text;
        }
      }

      return SecurityMedium != null;
    }

    public bool IsConnected()
    {
      return SecurityMedium != null;
    }

    /// <summary>
    /// Ends and disposes the dialog, clears the contact and notices, then disposes the security
    /// medium. Returns true only when there was a security medium to release.
    /// </summary>
    public bool Disconnect()
    {
      if (BankDialog != null)
      {
        BankDialog.EndDialog(null);
        BankDialog.Dispose();
        BankDialog = null;
      }

      Contact = null;
      BankNotices = string.Empty;
      if (SecurityMedium != null)
      {
        SecurityMedium.Dispose();
        SecurityMedium = null;
        return true;
      }

      return false;
    }
  }

  #endregion Connection

  #region Contact

  /// <summary>
  /// Wraps one BACContact for COM callers. Name, bank code, user ID and customer ID pass straight
  /// through to it, while the other views are caches that Load rebuilds.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.ProgId("OnlineBanking.Contact")]
  [System.Runtime.InteropServices.Guid("7F9FF92C-DD71-4C62-BFB4-457E47D04F82")]
  public class Contact : BaseObject, IContact
  {
    /// <summary>
    /// Set by Contacts.Add, so a contact that was never added has no owner.
    /// </summary>
    internal Contacts Contacts { get; set; }
    internal BACContact BacContact { get; private set; }
    private Accounts accounts = new Accounts();
    private Actions contactActions = null;

    //needed for the properties, because the wrapper needs the classes registered
    public Contact()
    {
      // This constructor does not call Load, so SupportedTypes, SecurityFunctions, TanMedien,
      // Parameters and Actions stay null until LoadXml or another loader runs.
      BacContact = new BACContact();
    }

    internal Contact(BACContact bacContact)
    {
      BacContact = bacContact;
      // A null argument is replaced by a new BACContact, so Load always has an object to read.
      if (bacContact == null)
        BacContact = new BACContact();
      Load();
    }

    //ddbac SecurityMediaTypes, own enummeration not visible in COM, so use an own enum
    public SecurityMediaType SecurityType { get; internal set; }

    public Accounts Accounts
    {
      get { return accounts; }
      private set { accounts = value; }
    }

    public string Name
    {
      get { return BacContact.Name; }
      set { BacContact.Name = value; }
    }

    /// <summary>
    /// Set by Load from BankInfo.GetBankcode of the stored bank code; ConnectionBankcode is the
    /// code stored on the BACContact itself.
    /// </summary>
    public string Bankcode { get; set; }
    public string Bankname { get; private set; }

    public string ConnectionBankcode
    {
      get { return BacContact.BankCode; }
      set { BacContact.BankCode = value; }
    }

    public string UserId
    {
      get { return BacContact.UserID; }
      set { BacContact.UserID = value; }
    }

    public string CustomerId
    {
      get { return BacContact.CustomerID; }
      set { BacContact.CustomerID = value; }
    }

    public bool IsPersistant
    {
      get { return BacContact.IsPersistant(); }
    }

    public bool NeedSynchronization
    {
      get { return BacContact.NeedSynchronisation(); }
    }
   
    public SupportedTransactionTypes SupportedTypes { get; protected internal set; }
    public Parameters Parameters { get; set; }
    public SecurityFunctions SecurityFunctions { get; set; }
    public string DefaultSecurityFunction 
    {
      get { return BacContact.DefaultSecurityFunction; }
    }

    public TanMedien TanMedien { get; set; }
    public string TanMediumDescription
    {
      get { return BacContact.TanMediumDescription; }
    }

    public Actions Actions
    {
      get { return contactActions; }
      internal set { contactActions = value; }
    }

    /// <summary>
    /// Prepares a new contact of the given media type, then either runs the library's new-contact
    /// wizard (when showWizard is set or no pin is given) or synchronizes directly with the pin.
    /// Returns false when the wizard ends with BankUndefined or when no security medium is
    /// obtained. Any exception is rethrown as a plain Exception that carries only the message.
    /// </summary>
    public bool Create(IntPtr windowHandle, SecurityMediaType type, string pin, bool showWizard)
    {
      bool ret = false;
      try
      {
        SecurityType = type;
        if (BacContact == null)
        {
          throw new Exception("Internal BacContact object is null.");
        }
        if (Parameters == null)
        {
          throw new Exception("No parameters available for this contact.");
        }
        // Passes the contact type to the shared dialog provider, whose short wizard uses it to
        // decide whether the ID page is skipped.
        DialogDataProvider ddp = (DialogDataProvider)BACBanking.DialogDataProvider;
        if (ddp != null)
          ddp.ContactType = type;
        // StoreDefaults may replace BacContact with one built from Parameters, so it has to run
        // before the wizard or synchronization works on the contact.
        StoreDefaults(type);
        if (showWizard || string.IsNullOrEmpty(pin))
        {
          if (BacContact.NewWizard(windowHandle) == BACDialogResults.BankUndefined)
            return false;
          // Rebuilds the cached views from what the wizard wrote into BacContact.
          Load();
        }
        else
        {
          if (!SynchronizeInternal(pin, IntPtr.Zero))
            return false;
        }
        ret = true;
      }
      catch (System.IO.FileNotFoundException fe)
      {
        throw new Exception(fe.Message);
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
      return ret;
    }

    internal void LoadXml(string xml)
    {
      BacContact.LoadXml(xml);
      Load();
    }

    /// <summary>
    /// Rebuilds every cached view from BacContact. A media type outside the four handled cases
    /// leaves SecurityType unchanged. When no BankInfo matches the bank code, Bankname and
    /// Parameters keep their previous values.
    /// </summary>
    internal void Load()
    {
      switch (BacContact.SecurityMediaType)
      {
        case BACSecurityMediaTypes.BACPinTan:
          SecurityType = SecurityMediaType.PinTanConnection;
          break;
        case BACSecurityMediaTypes.BACSecurityOBank2:
          SecurityType = SecurityMediaType.ChipCardConnection;
          break;
        case BACSecurityMediaTypes.BACSecurityRDH:
          SecurityType = SecurityMediaType.KeyFileConnection;
          break;
        case BACSecurityMediaTypes.BACWebScrapingConnection:
          SecurityType = SecurityMediaType.WebScrapingConnection;
          break;
      }

      Bankcode = BankInfo.GetBankcode(BacContact.BankCode);
      BankInfo bankInfo = BankInfo.FindByBankcode(BacContact.BankCode);
      if (bankInfo != null)
      {
        Bankname = bankInfo.Bankname;
        // Parameters is replaced by the bank's parameter set for the current type, so any values
        // set earlier are dropped here.
        this.Parameters = bankInfo.GetParameters(this.SecurityType);
        if (this.Parameters != null)
        {
          foreach(Parameter parameter in this.Parameters)
          {
            switch(parameter.ID)
            {
              case "UserID":
              case "CustomerID":
              case "HBCIVersion":
              case "CommunicationsAddress":
              case "PayPalApiPassword":
              case "PayPalApiUserName":
              case "PayPalApiSignature":
              {
                // Only the listed IDs are read back through the indexer, keyed by parameter ID;
                // for example the "UserID" parameter gets BacContact["UserID"]. All other
                // parameters keep the values BankInfo gave them.
                parameter.Value = BacContact[parameter.ID];
                break;
              }
            }
          }
        }
      }
      
      LoadSupportedTypes();
      LoadSecurityFunctions();
      LoadTanMedien();
      Accounts.Load(BacContact.AccountData.Accounts);
      // Actions is created only once and then reused, and it reads the current BacContact through
      // this contact each time.
      if (Actions == null)
        Actions = new Actions(this);
    }

    /// <summary>
    /// Collects each distinct segment type in the bank data, with duplicates dropped through Exist,
    /// so three segments of two types give two entries. It always returns true.
    /// </summary>
    protected internal bool LoadSupportedTypes()
    {
      if (SupportedTypes == null)
        SupportedTypes = new SupportedTransactionTypes();

      SupportedTypes.Clear();
      foreach (BACSegment segment in BacContact.BankData.Segments)
      {
        if (!SupportedTypes.Exist(segment.Type))
          SupportedTypes.Add(segment.Type);
      }
      return true;
    }

    /// <summary>
    /// Rebuilds the list with one SecurityFunction for each function the contact reports, each
    /// linked back to this contact.
    /// </summary>
    protected internal bool LoadSecurityFunctions()
    {
      if (SecurityFunctions == null)
        SecurityFunctions = new SecurityFunctions();

      SecurityFunctions.Clear();
      foreach (BACSecurityFunction security in BacContact.GetSecurityFunctions())
      {
        SecurityFunction securityFunction = new SecurityFunction(this, security);
        SecurityFunctions.Add(securityFunction);
      }
      return true;
    }

    /// <summary>
    /// A missing list, or a list whose inner TANMediumListe is null, leaves TanMedien empty instead
    /// of failing.
    /// </summary>
    protected internal bool LoadTanMedien()
    {
      if (TanMedien == null)
        TanMedien = new TanMedien();

      TanMedien.Clear();
      BACTanMediumList tanMediumList = BacContact.GetTanMediumList();
      if (tanMediumList != null && tanMediumList.TANMediumListe != null)
      {
        foreach (DDBAC.Net.BACTanMedium medium in tanMediumList.TANMediumListe)
        {
          TanMedium tanmedium = new TanMedium(this, medium);
          TanMedien.Add(tanmedium);
        }
      }
      return true;
    }

    /// <summary>
    /// With a null or empty pin the library's UI asks for authentication; otherwise the pin is
    /// wrapped in a BACSecureString. The callers in this file dispose the returned object, either
    /// through using or in Disconnect.
    /// </summary>
    internal IBACSecurity Connect(string pin, IntPtr parentWindow)
    {
      IBACSecurity security = null;
      if (string.IsNullOrEmpty(pin))
      {
        security = BacContact.AuthenticateUI(parentWindow);
      }
      else
      {
        security = BacContact.Authenticate(new BACSecureString(pin));
      }
      return security;
    }

    /// <summary>
    /// Checks a pin by authenticating and disposing the result at once; returns true only when a
    /// security object came back.
    /// </summary>
    public bool Authenticate(string pin)
    {
      using var security = BacContact.Authenticate(new BACSecureString(pin));
      if (security != null)
        return true;
      return false;
    }

    /// <summary>
    /// Passes an empty pin, so SynchronizeInternal shows the authentication UI owned by
    /// parentWindow.
    /// </summary>
    public bool Synchronize(IntPtr parentWindow)
    {
      return SynchronizeInternal(string.Empty, parentWindow);
    }

    /// <summary>
    /// Without a pin this overload returns false and never falls back to UI, because no window is
    /// passed on.
    /// </summary>
    public bool Synchronize(string pin)
    {
      if (string.IsNullOrEmpty(pin))
        return false;
      return SynchronizeInternal(pin, IntPtr.Zero);
    }

    /// <summary>
    /// Writes parameters into BacContact, then authenticates, synchronizes and reloads the cached
    /// views in that order. A failed sync throws with a message of the form "code: customer text".
    /// A missing security medium returns false.
    /// </summary>
    private bool SynchronizeInternal(string pin, IntPtr parentWindow)
    {
      StoreParameter();

      using var security = Connect(pin, parentWindow);
      if (security != null)
      {
        var sync = BacContact.Synchronize(security);
        if (!sync.Success)
        {
          throw new System.Exception(sync.DialogResult.ResultCode + ": " + sync.ErrorCustomerText);
        }
        Load();
        return sync.Success;
      }
      return false;
    }

    /// <summary>
    /// Returns the DefaultValue of the SecurityMediaDetailID parameter, not its Value, or empty
    /// when Parameters is null or holds no such entry. Empty HBCIVersion and CommunicationsAddress
    /// values leave the contact's current values in place. A non-empty HBCIVersion must parse as an
    /// int, or int.Parse throws a FormatException.
    /// </summary>
    private string StoreParameter()
    {
      var storeMediaTypeDetailID = string.Empty;
      if (this.Parameters == null)
        return storeMediaTypeDetailID;
      // store parameters to ddbac contact, needed before synchronization
      foreach (Parameter param in this.Parameters)
      {
        switch (param.ID)
        {
          case "UserID":
            this.BacContact.UserID = param.Value;
            // Each ID value is stored with its label under a separate "...Name" key.
            this.BacContact["UserIDName"] = param.Label;
            break;
          case "CustomerID":
            this.BacContact.CustomerID = param.Value;
            this.BacContact["CustomerIDName"] = param.Label;
            break;
          case "HBCIVersion":
            if (string.IsNullOrEmpty(param.Value))
              break;
            this.BacContact.HBCIVersion = int.Parse(param.Value);
            break;
          case "CommunicationsAddress":
            if (string.IsNullOrEmpty(param.Value))
              break;
            this.BacContact.CommunicationsAddress = param.Value;
            break;
          case "SecurityMediaDetailID":
            storeMediaTypeDetailID = param.DefaultValue;
            break;
        }
      }
      return storeMediaTypeDetailID;
    }

    /// <summary>
    /// Takes over the BACContact handed back by the library callback and rebuilds the views from
    /// it.
    /// </summary>
    internal bool Save(BACContact bacContact)
    {
      BacContact = bacContact;
      Load();
      return true;
    }

    /// <summary>
    /// Updates a contact that is already persisted and creates it otherwise; always returns true.
    /// </summary>
    public bool Save()
    {
      if (BacContact.IsPersistant())
        BacContact.Update();
      else
        BacContact.Create();
      return true;
    }

    /// <summary>
    /// StoreDefaults may swap BacContact, so Load refreshes the views from the new object before
    /// Save persists it.
    /// </summary>
    public bool SaveDefaultContact(SecurityMediaType type)
    {
      StoreDefaults(type);

      Load();

      // Contact neu speichern
      return Save();
    }

    /// <summary>
    /// Chip card and key file types only set named values on the current contact. Every other type
    /// replaces BacContact with a new contact built from Parameters.GetBacParameters, which carries
    /// over the name and customer ID, plus the user ID when the new contact has none. Parameters
    /// must be non-null for those types, which Create checks.
    /// </summary>
    internal bool StoreDefaults(SecurityMediaType type)
    {
      SecurityType = type;
      var storeMediaTypeDetailID = StoreParameter();
      if (SecurityType == SecurityMediaType.ChipCardConnection || SecurityType == SecurityMediaType.KeyFileConnection)
      {
        BacContact["SecurityMediaType"] = (SecurityType == SecurityMediaType.KeyFileConnection) ? "0" : "1";
        if (SecurityType == SecurityMediaType.KeyFileConnection)
        {
          BacContact["SecurityProgID"] = "DataDesign.BACSecurityRDH";
        }
      }
      else
      {
        var newContact = BACContact.CreateContact(this.Parameters.GetBacParameters);
        newContact.Name = BacContact.Name;
        if (string.IsNullOrEmpty(newContact.UserID))
          newContact.UserID = BacContact.UserID;
        newContact.CustomerID = BacContact.CustomerID;
        BacContact = newContact;
        newContact = null;

        // store only in memory, must be done after contact created
        BacContact.SecurityMediaDetailID = storeMediaTypeDetailID;

        // Only pin/TAN contacts get these named values; web scraping contacts get none.
        if (SecurityType == SecurityMediaType.PinTanConnection)
        {
          BacContact["SecurityProgID"] = "DataDesign.BACSecurityTAN";
          BacContact["SecurityMediaType"] = "4";
        }
      }
      return true;
    }
  }

  #endregion Contact

  #region Actions
  /// <summary>
  /// Exposes the capability checks and interactive maintenance actions of one contact's BACContact.
  /// The dialog actions return true only when the library answers DialogResultOK.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.ProgId("OnlineBanking.Actions")]
  [System.Runtime.InteropServices.Guid("512B9DBC-91DE-4FB4-8392-4B12DDB2D4D7")]
  public class Actions : IActions
  {
    /// <summary>
    /// Set by the Contact constructor, which rejects null.
    /// </summary>
    Contact Contact;

    internal Actions()
    {
    }

    internal Actions(Contact contact)
    {
      Contact = contact;
      if (Contact == null)
        throw new System.Exception("Contact is null");
    }

    public bool SepaSupported { get { return Contact.BacContact.SepaSupported; } }
    public bool TanMediumSupported { get { return Contact.BacContact.TanMediumSupported; } }
    
    public bool CanActivateTanList { get { return Contact.BacContact.CanActivateTANList(); } }
    public bool CanChangeConnection { get { return Contact.BacContact.CanChangeConnection(); } }
    public bool CanChangeHbciVersion { get { return Contact.BacContact.CanChangeHbciVersion(); } }
    public bool CanChangeKeys { get { return Contact.BacContact.CanChangeKeys(); } }
    public bool CanChangePin { get { return Contact.BacContact.CanChangePin(); } }
    public bool CanChangeTanMethod { get { return Contact.BacContact.CanChangeTANMethod(); } }
    public bool CanGenerateIniLetter { get { return Contact.BacContact.CanGenerateIniLetter(); } }
    public bool CanLockKeys { get { return Contact.BacContact.CanLockKeys(); } }
    public bool CanLockPin { get { return Contact.BacContact.CanLockPIN(); } }
    public bool CanLockTanList { get { return Contact.BacContact.CanLockTANList(); } }
    public bool CanRequestTanList { get { return Contact.BacContact.CanRequestTANList(); } }
    public bool CanSelectTanMedium { get { return Contact.BacContact.CanSelectTanMedium(); } }
    public bool CanShowTanList { get { return Contact.BacContact.CanShowTANList(); } }
    public bool CanUnlockPin { get { return Contact.BacContact.CanUnlockPIN(); } }
    public bool CanUpdateBankKeys { get { return Contact.BacContact.CanUpdateBankKeys(); } }
    public bool CanUpgradeKeys { get { return Contact.BacContact.CanUpgradeKeys(); } }
    public bool CanUseSecoder { get { return Contact.BacContact.CanUseSecoder(); } }
    public bool IsPinOnlyNumeric { get { return Contact.BacContact.IsPinOnlyNumeric(); } }
    public bool IsPinTan { get { return Contact.BacContact.IsPINTAN(); } }
    public bool IsTanBankSignature { get { return Contact.BacContact.IsTanBankSignature(); } }
    public bool IsWebScraping { get { return Contact.BacContact.IsWebScraping(); } }
    public bool MustUpdateContact { get { return Contact.BacContact.MustUpdateContact(); } }
    public bool NeedSynchronisation { get { return Contact.BacContact.NeedSynchronisation(); } }
    /// <summary>
    /// Only pin/TAN and web scraping contacts ask the library; every other media type uses a fixed
    /// minimum of 5.
    /// </summary>
    public int MinPinLength
    {
      get
      {
        if ((Contact.SecurityType == SecurityMediaType.PinTanConnection) || (Contact.SecurityType == SecurityMediaType.WebScrapingConnection))
          return Contact.BacContact.GetMinPinLength();
        else
          return 5;
      }
    }
    /// <summary>
    /// Uses the same split as MinPinLength, with a fixed maximum of 60 for the other media types.
    /// </summary>
    public int MaxPinLength
    {
      get
      {
        if ((Contact.SecurityType == SecurityMediaType.PinTanConnection) || (Contact.SecurityType == SecurityMediaType.WebScrapingConnection))
          return Contact.BacContact.GetMaxPinLength();
        else
          return 60;
      }
    }

    public string GetPinRequirements()
    {
      return Contact.BacContact.GetPinRequirements();
    }

    public bool UnlockPin(IntPtr parentWindow)
    {
      return Contact.BacContact.UnlockPIN(parentWindow) == BACDialogResults.DialogResultOK;
    }

    public bool ChangePin(IntPtr parentWindow)
    {
      return Contact.BacContact.ChangePin(parentWindow) == BACDialogResults.DialogResultOK;
    }

    /// <summary>
    /// Authenticates with the current pin (UI when it is empty), changes the passphrase on the
    /// security object, and disposes that object when the method ends. Returns false when
    /// authentication yields nothing.
    /// </summary>
    public bool ChangePassphrase(IntPtr parentWindow, string pin, string newPin)
    {
      using var security = Contact.Connect(pin, parentWindow);
      if (security != null)
      {
        security.ChangePassphrase(parentWindow, new BACSecureString(newPin));
        return true;
      }
      return false;
    }

    public bool LockPin(IntPtr parentWindow)
    {
      return Contact.BacContact.LockPIN(parentWindow) == BACDialogResults.DialogResultOK;
    }

    public bool ShowTanList(IntPtr parentWindow)
    {
      return Contact.BacContact.ShowTANList(parentWindow) == BACDialogResults.DialogResultOK;
    }

    public bool SelectTanMedium(IntPtr parentWindow)
    {
      return Contact.BacContact.SelectTanMedium(parentWindow) == BACDialogResults.DialogResultOK;      
    }

    public bool RequestTanList(IntPtr parentWindow)
    {
      return Contact.BacContact.RequestTANList(parentWindow) == BACDialogResults.DialogResultOK;
    }

    public bool LockTanList(IntPtr parentWindow)
    {
      return Contact.BacContact.LockTANList(parentWindow) == BACDialogResults.DialogResultOK;      
    }

    public bool EditTanMediumList(IntPtr parentWindow)
    {
      return Contact.BacContact.EditTANMediumList(parentWindow) == BACDialogResults.DialogResultOK;
    }

    /// <summary>
    /// ExternalMode is on only for the length of the library call, which lets ContactDataProvider
    /// accept Create and Save callbacks into the private list; the finally block clears it even
    /// when the call throws.
    /// </summary>
    public bool ChangeTanMethod(IntPtr parentWindow)
    {
      Banking.BankingInstance.ExternalMode = true;
      BACDialogResults ret;
      try
      {
        ret = Contact.BacContact.ChangeTANMethod(parentWindow);
      }
      finally
      {
        Banking.BankingInstance.ExternalMode = false;
      }
      return ret == BACDialogResults.DialogResultOK;
    }

    public bool ActivateTanList(IntPtr parentWindow)
    {
      return Contact.BacContact.ActivateTANList(parentWindow) == BACDialogResults.DialogResultOK;
    }

    public bool SelectKeyfile(IntPtr parentWindow)
    {
      return Contact.BacContact.SelectKeyfile(parentWindow) == BACDialogResults.DialogResultOK;      
    }

    public bool LockKeys(IntPtr parentWindow)
    {
      return Contact.BacContact.LockKeys(parentWindow) == BACDialogResults.DialogResultOK;
    }

    public bool GenerateIniLetter(IntPtr parentWindow)
    {
      return Contact.BacContact.GenerateIniLetter(parentWindow) == BACDialogResults.DialogResultOK;
    }
    public bool ChangeUserId(IntPtr parentWindow)
    {
      return Contact.BacContact.ChangeUserId(parentWindow) == BACDialogResults.DialogResultOK;
    }

    public bool ChangeKeys(IntPtr parentWindow)
    {
      return Contact.BacContact.ChangeKeys(parentWindow) == BACDialogResults.DialogResultOK;      
    }
  }

  #endregion Actions

  #region ContactDataProvider

  /// <summary>
  /// Answers the library's contact storage callbacks. Without PrivateContacts each call goes to the
  /// base provider; with it, contacts live in the in-memory Contacts list. Banking and Contacts
  /// must be set before the first callback.
  /// </summary>
  class ContactDataProvider : BACContactDataProvider
  {
    internal Banking Banking { get; set; }
    internal Contacts Contacts { get; set; }

    public ContactDataProvider()
    {
    }

    public override void Populate(List<BACContact> aContacts, string sFilter)
    {
      if (!Banking.PrivateContacts)
      {
        base.Populate(aContacts, sFilter);
        return;
      }

      // Adds the wrapped BACContact objects to the library's list; sFilter is not applied in
      // private mode.
      foreach (Contact contact in Contacts)
      {
        aContacts.Add(contact.BacContact);
      }
    }

    /// <summary>
    /// In private mode this does nothing, so aContact keeps whatever it already holds.
    /// </summary>
    public override void Load(string sID, BACContact aContact)
    {
      if (!Banking.PrivateContacts)
      {
        base.Load(sID, aContact);
      }
    }

    public override void Create(BACContact aContact)
    {
      if (!Banking.PrivateContacts)
      {
        base.Create(aContact);
        return;
      }

      // In private mode a create request is ignored outside ExternalMode; inside it, the contact
      // is wrapped and added to the list.
      if (Banking.ExternalMode)
      {
        Contact newContact = new Contact(aContact);
        Contacts.Add(newContact);
      }
    }

    public override void Save(BACContact aContact)
    {
      if (!Banking.PrivateContacts)
      {
        base.Save(aContact);
        return;
      }

      if (Banking.ExternalMode)
      {
        // Contacts.Save either adds a new wrapper or refreshes the matching one.
        Contacts.Save(aContact);
      }
    }

    public override void Delete(BACContact aContact)
    {
      if (!Banking.PrivateContacts)
      {
        base.Delete(aContact);
        return;
      }

      // In private mode deletion runs regardless of ExternalMode and only removes the matching
      // wrapper from the list.
      Contacts.Delete(aContact);
    }

    public override void IsValidCustomer(BACContact aContact)
    {
      base.IsValidCustomer(aContact);
    }
  }

  #endregion ContactProvider

  #region Contacts

  /// <summary>
  /// Ordered list of Contact wrappers, filled from the library's store or from XML and serialized
  /// back to XML.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.Guid("1549602D-37EF-4558-9F71-51F561DBAC98")]
  [System.Runtime.InteropServices.ProgId("OnlineBanking.Contacts")]
  public class Contacts : BaseObjects, IContacts
  {
    internal Contacts()
    { 
    }

    /// <summary>
    /// Clears the list first. With null or empty xml it wraps every contact that
    /// BACContacts.Populate returns for an empty filter; otherwise it parses the XML. Always
    /// returns true.
    /// </summary>
    internal bool Load(string xml)
    {
      Clear();
      if (string.IsNullOrEmpty(xml))
      {
        BACContacts bacContacts = new BACContacts();
        bacContacts.Populate("");
        foreach (var bacContact in bacContacts)
        {
          Contact contact = new Contact(bacContact);
          this.Add(contact);
        }
      }
      else
      {
        LoadContactsFromXml(xml);
      }
      return true;
    }

    /// <summary>
    /// Sets the back reference so each contact knows the list it belongs to.
    /// </summary>
    public void Add(Contact contact)
    {
      base.Add(contact);
      contact.Contacts = this;
    }

    public Contact GetContact(int index)
    {
      return (Contact)this.GetItem(index);
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, a contact matches either on user ID, bank code and
    /// security type together, or on Name alone. For example, an entry with a different user but
    /// the same Name matches.
    /// </summary>
    public Contact FindContact(Contact contact)
    {
      return (Contact)GetBaseObjects.Find(x => (x as Contact).BacContact.UserID == contact.BacContact.UserID
        && (x as Contact).ConnectionBankcode == contact.ConnectionBankcode
        && (x as Contact).SecurityType == contact.SecurityType
        || (x as Contact).Name == contact.Name);
    }

    /// <summary>
    /// The key that the provider callbacks use: user ID, connection bank code and security type
    /// must all be equal.
    /// </summary>
    public Contact FindContact(string UserId, string bankcode, SecurityMediaType mediaType)
    {
      return (Contact)GetBaseObjects.Find(x => (x as Contact).BacContact.UserID == UserId
        && (x as Contact).ConnectionBankcode == bankcode
        && (x as Contact).SecurityType == mediaType);
    }

    /// <summary>
    /// Removes the wrapper and also deletes the stored BACContact, unlike the internal overload,
    /// which only drops the wrapper.
    /// </summary>
    public bool Delete(Contact contact)
    {
      GetBaseObjects.Remove(contact);
      contact.BacContact.Delete();
      return true;
    }

    /// <summary>
    /// Callback-side deletion: only the matching wrapper is removed, and nothing happens when there
    /// is no match.
    /// </summary>
    internal void Delete(BACContact bacContact)
    {
      Contact contact = FindContact(bacContact.UserID, bacContact.BankCode, GetSecurityMediaType(bacContact.SecurityMediaType));
      if (contact != null)
      {
        GetBaseObjects.Remove(contact);
      }
    }

    /// <summary>
    /// Adds a new wrapper for an unknown contact, or lets the matching wrapper adopt the BACContact
    /// and reload.
    /// </summary>
    internal void Save(BACContact bacContact)
    {
      Contact contact = FindContact(bacContact.UserID, bacContact.BankCode, GetSecurityMediaType(bacContact.SecurityMediaType));
      if (contact == null)
      {
        contact = new Contact(bacContact);
        this.Add(contact);
      }
      else
      {
        contact.Save(bacContact);
      }     
    }

    /// <summary>
    /// Uses the same mapping as Contact.Load, except that unknown library types map to
    /// InvalidConnection.
    /// </summary>
    internal SecurityMediaType GetSecurityMediaType(BACSecurityMediaTypes bacMediaType)
    {
      switch (bacMediaType)
      {
        case BACSecurityMediaTypes.BACPinTan:
          return SecurityMediaType.PinTanConnection;
        case BACSecurityMediaTypes.BACSecurityOBank2:
          return SecurityMediaType.ChipCardConnection;
        case BACSecurityMediaTypes.BACSecurityRDH:
          return SecurityMediaType.KeyFileConnection;
        case BACSecurityMediaTypes.BACWebScrapingConnection:
          return SecurityMediaType.WebScrapingConnection;
        default:
          return SecurityMediaType.InvalidConnection;
      }
    }

    /// <summary>
    /// An empty list returns an empty string. Otherwise each contact's saved XML is parsed, and its
    /// root is copied only when that root is a Customer element; contacts with any other root are
    /// left out.
    /// </summary>
    public string GetContactsAsXml()
    {
      string retXml = string.Empty;
      if (this.Count == 0)
        return retXml;

      XmlDocument doc = new XmlDocument();
      XmlDocument contactDoc = new XmlDocument();

      string emptyXml = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><xml/>";

      doc.LoadXml(emptyXml);
      foreach (Contact contact in GetBaseObjects)
      {
        contactDoc.LoadXml(contact.BacContact.SaveToXml());
        XmlNode node = contactDoc.DocumentElement.SelectSingleNode("/Customer");
        if (node != null)
        {
          // ImportNode makes a deep copy owned by doc; a node from contactDoc cannot be appended
          // directly, and contactDoc is reloaded on the next pass.
          doc.DocumentElement.AppendChild(doc.ImportNode(node, true));
        }
      }
      retXml = doc.OuterXml;
      return retXml;
    }

    void LoadContactsFromXml(string xml)
    {
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(xml);

      foreach (XmlNode node in doc.SelectNodes("*/Customer"))
      {
        // Each Customer node becomes a contact made with the parameterless constructor; LoadXml
        // then fills its BacContact and runs Load.
        Contact contact = new Contact();
        contact.LoadXml(node.OuterXml);
        this.Add(contact);
      }
    }
  }

  #endregion Contacts

  #region DialogDataProvider
  /// <summary>
  /// Customizes the library's dialogs: supplies stored pins from the contact list, marks wizard
  /// pages as skipped in short-wizard mode, and can set the dialog font.
  /// </summary>
  class DialogDataProvider : DDBAC.Net.UI.BACDialogDataProvider
  {
    Contacts Contacts;
    Banking Banking;
    internal bool ShortWizard { get; set; }

    /// <summary>
    /// Set by Contact.Create; only the EnterID page decision reads it.
    /// </summary>
    internal SecurityMediaType ContactType;

    internal DialogDataProvider(Banking banking, Contacts contacts)
    {
      Banking = banking;
      Contacts = contacts;
    }

    public override BACDialogResults QueryTAN(IntPtr hWnd, BACContact aContact, BACChallengeResponseData aChallengeResponse, BACTwoStepProcedure aConcreteTwoStepProcedure, BACSegment aOrderSegment)
    {
      return base.QueryTAN(hWnd, aContact, aChallengeResponse, aConcreteTwoStepProcedure, aOrderSegment);
    }

    /// <summary>
    /// Copies a stored pin from the matching wrapper into the requesting contact when one exists
    /// and is non-empty. Returns OK in every case without calling the base method.
    /// </summary>
    public override BACDialogResults QueryPIN(IntPtr hWnd, BACContact aContact)
    {
      Contact contact = Contacts.FindContact(aContact.UserID, aContact.BankCode, Contacts.GetSecurityMediaType(aContact.SecurityMediaType));
      if (contact != null)
      {
        BACSecureString pin = contact.BacContact.GetPin();
        if (pin != null && pin.Length > 0)
        {
          aContact.SetPin(pin);
        }
      }
      return BACDialogResults.DialogResultOK;
    }

    public override XmlDocument CreateDialog(XmlNode aParam, string sDialogName)
    {
      XmlDocument xml = null;
      xml = base.CreateDialog(aParam, sDialogName);

      #region Short Wizard
      // In short mode, EnterBlz, SelectConnect, BankNotice and Finish are always skipped, and
      // EnterID only for pin/TAN or web scraping contacts; all other pages pass through unchanged.
      if (ShortWizard)
      {
        bool isSkip = false;
        switch (sDialogName)
        {

          case "EnterID":
            if (ContactType == SecurityMediaType.PinTanConnection || ContactType == SecurityMediaType.WebScrapingConnection)
            {
              isSkip = true;
            }
            break;
          case "EnterBlz":
            isSkip = true;
            break;
          case "SelectConnect":
            isSkip = true;
            break;
          case "BankNotice":
            isSkip = true;
            break;
          case "Finish":
            isSkip = true;
            break;
          case "ChangeTANMethod":
            break;
          case "GetBankInfo":
            break;
          case "Synchronize":
            break;
          default:
            break;

        }
        if (isSkip)
        {
          // Skip="1" is added to the first DialogResource element; a dialog without such an
          // element is returned unchanged.
          XmlElement xmlElement = xml.SelectSingleNode("//DialogResource") as XmlElement;
          if (xmlElement != null)
          {
            XmlAttribute xmlAttribute = xml.CreateAttribute("Skip");
            xmlAttribute.Value = "1";
            xmlElement.Attributes.Append(xmlAttribute);
          }
        }
      }
      #endregion Short Wizard

      // Works independently of short mode and sets the Font attribute of the first DialogResource
      // element to Tahoma.
      if (Banking.AdjustWizardStyle)
      {
        XmlElement xmlElement = xml.SelectSingleNode("//DialogResource") as XmlElement;
        if (xmlElement != null)
          xmlElement.SetAttribute("Font", "Tahoma");
      }
      return xml;
    }
  }

  #endregion DialogDataProvider
}
