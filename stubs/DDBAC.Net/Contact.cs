// Stand-in for the DDBAC banking component, which is not available here:
// contacts (bank access data), their store, authentication and synchronisation with the simulated bank,
// security functions, TAN media and the contact's dialog actions (no window opens; see UI.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DDBAC.Net.CardTerminal;

namespace DDBAC.Net
{
  public enum BACSecurityMediaTypes
  {
    BACSecurityRDH = 0,
    BACSecurityOBank2 = 1,
    DDV = 2,
    BACPinTan = 4,
    BACWebScrapingConnection = 5,
    chipTANAbWerk = 6,
    chipTANmitManuellerChipkartenlesung = 7
  }

  public enum BACBankConnectionType { bctFinTS, bctNCBPlus }

  public class BACSecureString
  {
    public BACSecureString(string value)
    {
      Value = value ?? string.Empty;
    }

    internal string Value { get; private set; }
    public int Length { get { return Value.Length; } }
  }

  public interface IBACSecurity : IDisposable
  {
    void ChangePassphrase(IntPtr parent, BACSecureString newPin);
  }

  /// <summary>The security object of an authenticated contact.</summary>
  internal class BACSecurity : IBACSecurity
  {
    internal BACSecurity(BACContact contact)
    {
      Contact = contact;
    }

    internal BACContact Contact { get; private set; }

    public void ChangePassphrase(IntPtr parent, BACSecureString newPin)
    {
      SimBank bank = SimBank.ForBankCode(Contact.BankCode);
      bank.FindUser(Contact.UserID).SetAttributeValue("Pin", newPin.Value);
      bank.Save();
      Contact.SetPin(newPin);
      BACConfig.Trace("Passphrase changed for " + Contact.UserID);
    }

    public void Dispose()
    {
    }
  }

  public class BACTwoStepProcedure
  {
    internal BACTwoStepProcedure(string name)
    {
      Name = name;
    }

    public string Name { get; private set; }
  }

  public class BACChallengeResponseData
  {
  }

  public class BACTanMedium
  {
    readonly XElement medium;

    internal BACTanMedium(XElement medium)
    {
      this.medium = medium;
    }

    public string DisplayString { get { return (string)medium.Attribute("Name"); } }
    public bool IsActive() { return (bool?)medium.Attribute("Active") ?? false; }
  }

  public class BACTanMediumList
  {
    internal BACTanMediumList(IEnumerable<BACTanMedium> media)
    {
      TANMediumListe = media.ToList();
    }

    public IEnumerable<BACTanMedium> TANMediumListe { get; private set; }
  }

  public class BACSecurityFunction
  {
    readonly BACContact contact;
    readonly XElement procedure;

    internal BACSecurityFunction(BACContact contact, XElement procedure)
    {
      this.contact = contact;
      this.procedure = procedure;
      TanMedium = contact.GetTanMediumList().TANMediumListe.FirstOrDefault(m => m.DisplayString == contact.TanMediumDescription);
      TwoStepProcedure = new BACTwoStepProcedure((string)procedure.Attribute("Name"));
    }

    public string Id { get { return (string)procedure.Attribute("Id"); } }
    public string Name { get { return TwoStepProcedure.Name + (TanMedium != null ? " (" + TanMedium.DisplayString + ")" : string.Empty); } }
    public bool IsSelected { get { return contact.DefaultSecurityFunction == Id; } }
    public BACTanMedium TanMedium { get; private set; }
    public BACTwoStepProcedure TwoStepProcedure { get; private set; }

    public void Select()
    {
      contact["SecurityFunction"] = Id;
    }
  }

  public class BACSyncResult
  {
    internal BACSyncResult(int code, string text)
    {
      DialogResult = new BACMessage(code, text);
      ErrorCustomerText = code >= 9000 ? text : string.Empty;
    }

    public bool Success { get { return DialogResult.ResultCode < 9000; } }
    public string ErrorCustomerText { get; private set; }
    public BACMessage DialogResult { get; private set; }
  }

  public class BACAccountData
  {
    internal BACAccountData(BACAccounts accounts)
    {
      Accounts = accounts;
    }

    public BACAccounts Accounts { get; private set; }
  }

  public class BACBankData
  {
    internal BACBankData(IEnumerable<BACSegment> segments)
    {
      Segments = segments;
    }

    public IEnumerable<BACSegment> Segments { get; private set; }
  }

  public class BACContact
  {
    readonly Dictionary<string, string> values = new Dictionary<string, string>();
    XElement bankData = new XElement("BankData");
    BACAccounts accounts;
    BACSecureString pin;
    bool persistant;

    public string this[string key]
    {
      get { string value; return values.TryGetValue(key, out value) ? value : string.Empty; }
      set { values[key] = value ?? string.Empty; }
    }

    internal string ID { get { return this["ID"]; } set { this["ID"] = value; } }
    public string Name { get { return this["Name"]; } set { this["Name"] = value; } }
    public string UserID { get { return this["UserID"]; } set { this["UserID"] = value; } }
    public string CustomerID { get { return this["CustomerID"]; } set { this["CustomerID"] = value; } }
    public string BankCode { get { return this["BankCode"]; } set { this["BankCode"] = value; } }
    public int HBCIVersion { set { this["HBCIVersion"] = value.ToString(); } }
    public string CommunicationsAddress { set { this["CommunicationsAddress"] = value; } }
    public string SecurityMediaDetailID { set { this["SecurityMediaDetailID"] = value; } }

    public BACSecurityMediaTypes SecurityMediaType
    {
      get
      {
        int type;
        return int.TryParse(this["SecurityMediaType"], out type) ? (BACSecurityMediaTypes)type : BACSecurityMediaTypes.BACPinTan;
      }
    }

    public BACBankConnectionType ConnectionType
    {
      get
      {
        BACBankConnectionType type;
        return Enum.TryParse(this["ConnectionType"], out type) ? type : BACBankConnectionType.bctFinTS;
      }
    }

    /// <summary>Makes a contact from the contact parameters of one of a bank's connections.</summary>
    public static BACContact CreateContact(List<BACContactParameter> parameters)
    {
      BACContact contact = new BACContact();
      foreach (BACContactParameter parameter in parameters)
      {
        if (parameter.Connection != null)
        {
          contact.BankCode = parameter.Connection.Bank.BankCode;
          contact["SecurityMediaType"] = ((int)(parameter.Connection.Kind == "WebScraping" ? BACSecurityMediaTypes.BACWebScrapingConnection : BACSecurityMediaTypes.BACPinTan)).ToString();
        }
        if (parameter.ID != "SecurityMediaDetailID")
          contact[parameter.ID] = parameter.Value;
      }
      return contact;
    }

    #region Bank data

    public BACAccountData AccountData
    {
      get
      {
        if (accounts == null)
          accounts = new BACAccounts(bankData.Elements("Account").Select(a => new BACAccount(this, a)).ToList());
        return new BACAccountData(accounts);
      }
    }

    public BACBankData BankData
    {
      get { return new BACBankData(bankData.Elements("Job").Select(j => new BACSegment(j)).ToList()); }
    }

    public IEnumerable<string> AvailableSepaDescriptors
    {
      get
      {
        XElement segment = bankData.Elements("Job").FirstOrDefault(j => (string)j.Attribute("Code") == "HISPAS");
        return segment == null ? new string[0] : ((string)segment.Attribute("Descriptors") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
      }
    }

    public bool SepaSupported { get { return FindSegment("HICCSS") != null; } }
    public bool TanMediumSupported { get { return bankData.Elements("TanMedium").Any(); } }

    public string DefaultSecurityFunction
    {
      get
      {
        XElement procedure = bankData.Elements("TwoStepProcedure").FirstOrDefault(p => (string)p.Attribute("Id") == this["SecurityFunction"])
          ?? bankData.Elements("TwoStepProcedure").FirstOrDefault();
        return procedure == null ? string.Empty : (string)procedure.Attribute("Id");
      }
    }

    public string TanMediumDescription
    {
      get
      {
        if (!string.IsNullOrEmpty(this["TanMedium"]))
          return this["TanMedium"];
        XElement medium = bankData.Elements("TanMedium").FirstOrDefault(m => (bool?)m.Attribute("Active") == true);
        return medium == null ? string.Empty : (string)medium.Attribute("Name");
      }
    }

    public IEnumerable<BACSecurityFunction> GetSecurityFunctions()
    {
      return bankData.Elements("TwoStepProcedure").Select(p => new BACSecurityFunction(this, p)).ToList();
    }

    public BACTanMediumList GetTanMediumList()
    {
      return new BACTanMediumList(bankData.Elements("TanMedium").Select(m => new BACTanMedium(m)));
    }

    internal BACSegment FindSegment(string bpdCode)
    {
      XElement job = bankData.Elements("Job").FirstOrDefault(j => (string)j.Attribute("Code") == bpdCode);
      return job == null ? null : new BACSegment(job);
    }

    public bool NeedSynchronisation() { return !bankData.Elements("Job").Any(); }
    public bool MustUpdateContact() { return NeedSynchronisation(); }

    #endregion

    #region Store

    public bool IsPersistant() { return persistant; }
    internal void SetPersistant(bool value) { persistant = value; }

    static BACContactDataProvider Provider
    {
      get { return BACBanking.ContactDataProvider ?? new BACContactDataProvider(); }
    }

    public void Create()
    {
      Provider.IsValidCustomer(this);
      Provider.Create(this);
    }

    public void Update() { Provider.Save(this); }
    public void Delete() { Provider.Delete(this); }

    /// <summary>One Customer element: the contact's values, the bank's BPD segments, procedures, TAN media and accounts. The PIN is never written.</summary>
    public string SaveToXml()
    {
      XElement customer = new XElement("Customer", values.Select(v => new XAttribute(v.Key, v.Value)));
      customer.Add(bankData.Elements());
      return customer.ToString();
    }

    public void LoadXml(string xml)
    {
      XElement customer = XElement.Parse(xml);
      values.Clear();
      foreach (XAttribute attribute in customer.Attributes())
        values[attribute.Name.LocalName] = attribute.Value;
      bankData = new XElement("BankData", customer.Elements());
      accounts = null;
    }

    #endregion

    #region Authentication and synchronisation

    /// <summary>The bank's text for the last refused authentication.</summary>
    internal string LastRefusal { get; private set; }

    public BACSecureString GetPin() { return pin; }
    public void SetPin(BACSecureString pin) { this.pin = pin; }

    public IBACSecurity Authenticate(BACSecureString pin)
    {
      SimBank bank = SimBank.ForBankCode(BankCode);
      if (bank == null)
      {
        LastRefusal = "Die Bank " + BankCode + " ist nicht erreichbar.";
        return null;
      }
      try
      {
        bank.Authenticate(UserID, pin.Value);
      }
      catch (BankRefusal refusal)
      {
        LastRefusal = refusal.Message;
        BACConfig.Trace("Authenticate " + UserID + ": " + refusal.Code + " " + refusal.Message);
        return null;
      }
      this.pin = pin;
      return new BACSecurity(this);
    }

    /// <summary>Asks the dialog data provider for the PIN (no window opens) and authenticates with it.</summary>
    public IBACSecurity AuthenticateUI(IntPtr parent)
    {
      if (BACBanking.DialogDataProvider != null)
        BACBanking.DialogDataProvider.QueryPIN(parent, this);
      return pin == null || pin.Length == 0 ? null : Authenticate(pin);
    }

    /// <summary>Fetches the bank's parameter data (BPD) and the user's accounts (UPD), security functions and TAN media.</summary>
    public BACSyncResult Synchronize(IBACSecurity security)
    {
      SimBank bank = SimBank.ForBankCode(BankCode);
      if (bank == null)
        return new BACSyncResult(9800, "Die Bank " + BankCode + " ist nicht erreichbar.");
      if (security == null)
        return new BACSyncResult(9942, "PIN falsch.");
      XElement user = bank.FindUser(UserID);
      if (user == null)
        return new BACSyncResult(9931, "Benutzerkennung unbekannt.");
      if (string.IsNullOrEmpty(CustomerID))
        CustomerID = (string)user.Attribute("CustomerID") ?? UserID;
      this["ConnectionType"] = (string)bank.Root.Attribute("ConnectionType") ?? string.Empty;
      bankData = new XElement("BankData", bank.Root.Elements("Job"), bank.Root.Elements("TwoStepProcedure"), user.Elements("TanMedium"),
        user.Elements("Account").Select(a => new XElement("Account", a.Attributes().Where(x => x.Name != "Balance"),
          new XAttribute("BankCode", (string)a.Attribute("BankCode") ?? BankCode), new XAttribute("CustomerID", CustomerID))));
      accounts = null;
      BACConfig.Trace("Synchronize " + UserID + ": " + bankData.Elements("Account").Count() + " accounts");
      return new BACSyncResult(20, "Synchronisierung erfolgreich.");
    }

    #endregion

    #region Actions

    bool Is(BACSecurityMediaTypes type) { return SecurityMediaType == type; }

    bool? PinLocked
    {
      get
      {
        SimBank bank = SimBank.ForBankCode(BankCode);
        XElement user = bank == null ? null : bank.FindUser(UserID);
        return user == null ? (bool?)null : ((bool?)user.Attribute("Locked") ?? false);
      }
    }

    public bool IsPINTAN() { return Is(BACSecurityMediaTypes.BACPinTan); }
    public bool IsWebScraping() { return Is(BACSecurityMediaTypes.BACWebScrapingConnection); }
    public bool IsTanBankSignature() { return false; }
    public bool IsPinOnlyNumeric() { return Is(BACSecurityMediaTypes.BACSecurityOBank2); }
    public bool CanChangeConnection() { return !IsWebScraping(); }
    public bool CanChangeHbciVersion() { return !IsWebScraping(); }
    public bool CanChangePin() { return IsPINTAN(); }
    public bool CanLockPIN() { return IsPINTAN() && PinLocked == false; }
    public bool CanUnlockPIN() { return IsPINTAN() && PinLocked == true; }
    public bool CanChangeTANMethod() { return IsPINTAN() && bankData.Elements("TwoStepProcedure").Count() > 1; }
    public bool CanSelectTanMedium() { return IsPINTAN() && TanMediumSupported; }
    public bool CanActivateTANList() { return false; }
    public bool CanLockTANList() { return false; }
    public bool CanRequestTANList() { return false; }
    public bool CanShowTANList() { return false; }
    public bool CanChangeKeys() { return Is(BACSecurityMediaTypes.BACSecurityRDH); }
    public bool CanLockKeys() { return Is(BACSecurityMediaTypes.BACSecurityRDH); }
    public bool CanGenerateIniLetter() { return Is(BACSecurityMediaTypes.BACSecurityRDH); }
    public bool CanUpdateBankKeys() { return Is(BACSecurityMediaTypes.BACSecurityRDH); }
    public bool CanUpgradeKeys() { return Is(BACSecurityMediaTypes.BACSecurityRDH); }

    public bool CanUseSecoder()
    {
      Chipdrive chipdrive = Is(BACSecurityMediaTypes.BACSecurityOBank2) ? Manager.GetDefaultChipdrive() : null;
      return chipdrive != null && chipdrive.IsSecoder();
    }

    BACSecurityField AuthenticationField
    {
      get
      {
        string detail = this["SecurityMediaDetailID"];
        if (string.IsNullOrEmpty(detail))
        {
          BACBankInfo bank = BACBankInfo.FindByBlz(BankCode);
          BACBankConnection connection = bank == null ? null : IsWebScraping() ? bank.WebscrapingConnection : bank.PinTanConnection;
          detail = connection == null ? null : connection.SecurityMediaDetailID;
        }
        return string.IsNullOrEmpty(detail) ? null : BACSecurityMediaDetail.GetAuthenticationField(detail);
      }
    }

    public int GetMinPinLength()
    {
      BACSecurityField field = AuthenticationField;
      return field != null && field.MinLength > 0 ? field.MinLength : 5;
    }

    public int GetMaxPinLength()
    {
      BACSecurityField field = AuthenticationField;
      return field != null && field.MaxLength > 0 ? field.MaxLength : 20;
    }

    public string GetPinRequirements()
    {
      return "Die PIN muss " + GetMinPinLength() + " bis " + GetMaxPinLength() + " Zeichen lang sein."
        + (IsPinOnlyNumeric() ? " Sie darf nur Ziffern enthalten." : string.Empty);
    }

    /// <summary>Runs the action's dialog page; the action is done where it applies to the contact.</summary>
    BACDialogResults Run(string page, bool applies, Action effect = null)
    {
      BACDialogs.ShowPage(page, this);
      if (!applies)
        return BACDialogResults.DialogResultCancel;
      if (effect != null)
        effect();
      return BACDialogResults.DialogResultOK;
    }

    void SetLocked(bool locked)
    {
      SimBank bank = SimBank.ForBankCode(BankCode);
      bank.FindUser(UserID).SetAttributeValue("Locked", locked ? "true" : "false");
      bank.Save();
    }

    static string Next(IEnumerable<string> items, string current)
    {
      List<string> list = items.ToList();
      return list[(list.IndexOf(current) + 1) % list.Count];
    }

    public BACDialogResults UnlockPIN(IntPtr parent) { return Run("UnlockPIN", CanUnlockPIN(), () => SetLocked(false)); }
    public BACDialogResults LockPIN(IntPtr parent) { return Run("LockPIN", CanLockPIN(), () => SetLocked(true)); }
    public BACDialogResults ChangePin(IntPtr parent) { return Run("ChangePin", CanChangePin()); }
    public BACDialogResults ShowTANList(IntPtr parent) { return Run("ShowTANList", CanShowTANList()); }
    public BACDialogResults RequestTANList(IntPtr parent) { return Run("RequestTANList", CanRequestTANList()); }
    public BACDialogResults LockTANList(IntPtr parent) { return Run("LockTANList", CanLockTANList()); }
    public BACDialogResults ActivateTANList(IntPtr parent) { return Run("ActivateTANList", CanActivateTANList()); }
    public BACDialogResults EditTANMediumList(IntPtr parent) { return Run("EditTANMediumList", CanSelectTanMedium()); }
    public BACDialogResults SelectKeyfile(IntPtr parent) { return Run("SelectKeyfile", Is(BACSecurityMediaTypes.BACSecurityRDH)); }
    public BACDialogResults LockKeys(IntPtr parent) { return Run("LockKeys", CanLockKeys()); }
    public BACDialogResults GenerateIniLetter(IntPtr parent) { return Run("GenerateIniLetter", CanGenerateIniLetter()); }
    public BACDialogResults ChangeKeys(IntPtr parent) { return Run("ChangeKeys", CanChangeKeys()); }
    public BACDialogResults ChangeUserId(IntPtr parent) { return Run("ChangeUserId", CanChangeConnection()); }

    public BACDialogResults SelectTanMedium(IntPtr parent)
    {
      return Run("SelectTanMedium", CanSelectTanMedium(),
        () => this["TanMedium"] = Next(GetTanMediumList().TANMediumListe.Select(m => m.DisplayString), TanMediumDescription));
    }

    public BACDialogResults ChangeTANMethod(IntPtr parent)
    {
      return Run("ChangeTANMethod", CanChangeTANMethod(),
        () => this["SecurityFunction"] = Next(GetSecurityFunctions().Select(f => f.Id), DefaultSecurityFunction));
    }

    /// <summary>The new-contact wizard: its pages with the values the contact holds (or Wizard.xml gives), the PIN from QueryPIN (or Wizard.xml), then synchronisation.</summary>
    public BACDialogResults NewWizard(IntPtr parent)
    {
      // What a user would type into the wizard: Wizard.xml in the data folder, when it is there.
      string typedFile = Path.Combine(BACConfig.DataDir, "Wizard.xml");
      XElement typed = File.Exists(typedFile) ? XElement.Load(typedFile) : new XElement("Wizard");
      foreach (string key in new[] { "Name", "BankCode", "UserID", "CustomerID" })
        if (string.IsNullOrEmpty(this[key]) && typed.Attribute(key) != null)
          this[key] = (string)typed.Attribute(key);
      BACDialogs.ShowPage("EnterBlz", this);
      if (string.IsNullOrEmpty(BankCode) || BACBankInfo.FindByBlz(BankCode) == null)
        return BACDialogResults.BankUndefined;
      foreach (string page in new[] { "SelectConnect", "EnterID", "BankNotice", "ChangeTANMethod", "GetBankInfo" })
        BACDialogs.ShowPage(page, this);
      if (BACBanking.DialogDataProvider != null)
        BACBanking.DialogDataProvider.QueryPIN(parent, this);
      BACSecureString wizardPin = pin != null && pin.Length > 0 ? pin : new BACSecureString((string)typed.Attribute("Pin"));
      IBACSecurity security = wizardPin.Length == 0 ? null : Authenticate(wizardPin);
      if (security == null)
        return BACDialogResults.DialogResultCancel;
      BACDialogs.ShowPage("Synchronize", this);
      if (!Synchronize(security).Success)
        return BACDialogResults.DialogResultCancel;
      BACDialogs.ShowPage("Finish", this);
      return BACDialogResults.DialogResultOK;
    }

    #endregion
  }

  public class BACContacts : IEnumerable<BACContact>
  {
    readonly List<BACContact> contacts = new List<BACContact>();

    public void Populate(string filter)
    {
      contacts.Clear();
      (BACBanking.ContactDataProvider ?? new BACContactDataProvider()).Populate(contacts, filter);
    }

    public IEnumerator<BACContact> GetEnumerator() { return contacts.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }

  /// <summary>Keeps the contacts in Contacts.xml in the data folder; a program may put its own provider in its place.</summary>
  public class BACContactDataProvider
  {
    static string StorePath { get { return Path.Combine(BACConfig.DataDir, "Contacts.xml"); } }

    static XDocument LoadStore()
    {
      return File.Exists(StorePath) ? XDocument.Load(StorePath) : new XDocument(new XElement("Contacts"));
    }

    static void SaveStore(XDocument store)
    {
      Directory.CreateDirectory(BACConfig.DataDir);
      store.Save(StorePath);
    }

    static XElement Find(XDocument store, string id)
    {
      return store.Root.Elements("Customer").FirstOrDefault(c => (string)c.Attribute("ID") == id);
    }

    public virtual void Populate(List<BACContact> aContacts, string sFilter)
    {
      foreach (XElement customer in LoadStore().Root.Elements("Customer"))
      {
        BACContact contact = new BACContact();
        contact.LoadXml(customer.ToString());
        contact.SetPersistant(true);
        if (string.IsNullOrEmpty(sFilter) || contact.Name.Contains(sFilter) || contact.BankCode == sFilter || contact.UserID == sFilter)
          aContacts.Add(contact);
      }
    }

    public virtual void Load(string sID, BACContact aContact)
    {
      XElement customer = Find(LoadStore(), sID);
      if (customer != null)
      {
        aContact.LoadXml(customer.ToString());
        aContact.SetPersistant(true);
      }
    }

    public virtual void Create(BACContact aContact)
    {
      if (string.IsNullOrEmpty(aContact.ID))
        aContact.ID = Guid.NewGuid().ToString("N");
      Save(aContact);
    }

    public virtual void Save(BACContact aContact)
    {
      XDocument store = LoadStore();
      XElement customer = Find(store, aContact.ID);
      if (customer != null)
        customer.Remove();
      store.Root.Add(XElement.Parse(aContact.SaveToXml()));
      SaveStore(store);
      aContact.SetPersistant(true);
    }

    public virtual void Delete(BACContact aContact)
    {
      XDocument store = LoadStore();
      XElement customer = Find(store, aContact.ID);
      if (customer != null)
      {
        customer.Remove();
        SaveStore(store);
      }
      aContact.SetPersistant(false);
    }

    public virtual void IsValidCustomer(BACContact aContact)
    {
      if (string.IsNullOrEmpty(aContact.BankCode) || string.IsNullOrEmpty(aContact.UserID))
        throw new BACException("Der Kontakt braucht eine Bankleitzahl und eine Benutzerkennung.");
    }
  }
}
