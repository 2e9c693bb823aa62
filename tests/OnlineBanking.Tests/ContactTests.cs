/*
 * Tests of contacts and of what is reached through them: storage and listing, XML round trips,
 * private contact lists, creation and synchronisation with the bank, the contact wizard, accounts,
 * security functions and TAN media, PIN and TAN actions, connections and a refused remittance.
 * Each test works in its own TestBank, whose NewContact gives a contact for user max at bank code
 * 12030000 with two accounts. Several tests point a new Banking at the same DataDirectory and read
 * back what it finds. That shows a change reached storage and not only the list in memory. PIN
 * 12345 is the one the bank accepts for max.
 */
using Lannetra.Components.OnlineBanking;

namespace OnlineBanking.Tests
{
  public class ContactTests
  {
    [Fact]
    public void SavedContactsAreListedByANewBanking()
    {
      using TestBank bank = new TestBank();
      Assert.Equal(0, bank.Contacts.Count);
      Contact contact = bank.NewContact();
      // After Save, a new Banking on the same directory lists the contact with IsPersistant set.
      contact.Save();

      // An empty string makes GetContacts read the stored contacts; the round-trip test below
      // passes XML instead.
      Contacts stored = new Banking { DataDirectory = bank.Dir }.GetContacts("");

      Assert.Equal(1, stored.Count);
      Contact read = stored.GetContact(0);
      Assert.True(read.IsPersistant);
      Assert.Equal(("max", "12030000", "Deutsche Kreditbank Berlin", 2), (read.UserId, read.Bankcode, read.Bankname, read.Accounts.Count));
      // Deleting through the list also removes the contact from storage, since a second new
      // Banking finds none.
      Assert.True(stored.Delete(read));
      Assert.Equal(0, new Banking { DataDirectory = bank.Dir }.GetContacts("").Count);
    }

    [Fact]
    public void ContactsRoundTripThroughXml()
    {
      using TestBank bank = new TestBank();
      bank.Contacts.Add(bank.NewContact());
      // The XML comes from the list in memory, so the loaded contact has the same user and
      // accounts but is not persistent.
      string xml = bank.Contacts.GetContactsAsXml();

      Contacts loaded = new Banking { DataDirectory = bank.Dir }.GetContacts(xml);

      // FindContact matches user id, bank code and security type together. The same user under
      // KeyFileConnection is not found.
      Contact contact = loaded.FindContact("max", TestBank.BankCode, SecurityMediaType.PinTanConnection);
      Assert.Equal(("max", false, 2), (contact.UserId, contact.IsPersistant, contact.Accounts.Count));
      // The probe carries only a name, and the lookup returns the loaded instance itself, not a
      // copy.
      Assert.Same(contact, loaded.FindContact(new Contact { Name = "max" }));
      Assert.Null(loaded.FindContact("max", TestBank.BankCode, SecurityMediaType.KeyFileConnection));
      // With nothing stored, GetContactsAsXml gives an empty string.
      Assert.Equal(string.Empty, new Banking { DataDirectory = bank.Dir }.GetContacts("").GetContactsAsXml());
    }

    [Fact]
    public void PrivateContactsStayInTheCallersList()
    {
      using TestBank bank = new TestBank();
      // With PrivateContacts on, Save writes no Contacts.xml, and the contact lives only in the
      // list the caller added it to.
      bank.Banking.PrivateContacts = true;
      Contact contact = bank.NewContact();
      bank.Contacts.Add(contact);
      contact.Save();

      Assert.False(File.Exists(Path.Combine(bank.Dir, "Contacts.xml")));
      Assert.Same(contact, bank.Contacts.FindContact("max", TestBank.BankCode, SecurityMediaType.PinTanConnection));
      bank.Contacts.Delete(contact);
      Assert.Equal(0, bank.Contacts.Count);
    }

    [Fact]
    public void CreateSynchronisesTheContactWithTheBank()
    {
      using TestBank bank = new TestBank();
      Contact contact = bank.NewContact();

      // NewContact has already synchronised, so no further synchronisation is needed and the
      // bank's supported business types are known.
      Assert.False(contact.NeedSynchronization);
      Assert.Equal(SecurityMediaType.PinTanConnection, contact.SecurityType);
      Assert.True(contact.SupportedTypes.Exist("HISALS"));
      Assert.Equal(("942", "Handy"), (contact.DefaultSecurityFunction, contact.TanMediumDescription));
      Assert.True(contact.Authenticate("12345"));
      Assert.False(contact.Authenticate("00000"));
      Assert.True(contact.Synchronize("12345"));
      // An empty PIN makes Synchronize return false rather than throw.
      Assert.False(contact.Synchronize(""));
    }

    [Fact]
    public void CreateRefusesUnknownAndLockedUsers()
    {
      using TestBank bank = new TestBank();
      // A user the bank does not know and a locked user both fail authentication, even with their
      // own PIN.
      Assert.False(bank.NewContact("moritz").Authenticate("12345"));
      Assert.False(bank.NewContact("erika", "54321").Authenticate("54321"));
      // A contact for an unknown user is left needing synchronisation.
      Assert.True(bank.NewContact("moritz").NeedSynchronization);
    }

    [Fact]
    public void SaveDefaultContactStoresTheContactUnsynchronised()
    {
      using TestBank bank = new TestBank();
      Contact contact = new Contact { Name = "Max" };
      contact.Parameters = bank.Banking.FindByBankcode(TestBank.BankCode).GetParameters(SecurityMediaType.PinTanConnection);
      contact.Parameters.GetParameter("UserID").Value = "max";

      // SaveDefaultContact stores the contact without a bank dialog, so it is persistent yet still
      // needs synchronising.
      Assert.True(contact.SaveDefaultContact(SecurityMediaType.PinTanConnection));

      Assert.True(contact.IsPersistant && contact.NeedSynchronization);
      Assert.Equal("max", new Banking { DataDirectory = bank.Dir }.GetContacts("").GetContact(0).UserId);
      // Synchronize fails until the contact is in the bank's contact list and authenticated. After
      // Add and Authenticate it succeeds and clears the flag.
      Assert.False(contact.Synchronize(IntPtr.Zero));
      bank.Contacts.Add(contact);
      contact.Authenticate("12345");
      Assert.True(contact.Synchronize(IntPtr.Zero));
      Assert.False(contact.NeedSynchronization);

      Contact keyFile = new Contact { Name = "Max", ConnectionBankcode = "37040044" };
      keyFile.Parameters = bank.Banking.FindByBankcode("37040044").GetParameters(SecurityMediaType.KeyFileConnection);
      keyFile.Parameters.GetParameter("UserID").Value = "max";
      // With another bank code and KeyFileConnection parameters, the saved contact takes its
      // security type from the argument.
      Assert.True(keyFile.SaveDefaultContact(SecurityMediaType.KeyFileConnection));
      Assert.Equal(SecurityMediaType.KeyFileConnection, keyFile.SecurityType);
    }

    [Fact]
    public void WizardTakesThePinFromAContactThatKnowsIt()
    {
      using TestBank bank = new TestBank();
      bank.Banking.LoggingHbci = true;
      // With these settings, the trace below must show the Synchronize page with a Font attribute
      // and no EnterBlz page.
      bank.Banking.ShortWizard = true;
      bank.Banking.AdjustWizardStyle = true;
      // A contact for the same user is already in the list. Per the test name, that is where
      // Create takes the PIN from.
      bank.Contacts.Add(bank.NewContact());

      Contact contact = new Contact { Name = "max" };
      contact.Parameters = bank.Banking.FindByBankcode(TestBank.BankCode).GetParameters(SecurityMediaType.PinTanConnection);
      contact.Parameters.GetParameter("UserID").Value = "max";
      Assert.True(contact.Create(IntPtr.Zero, SecurityMediaType.PinTanConnection, "", true));

      Assert.Equal(2, contact.Accounts.Count);
      string trace = File.ReadAllText(bank.Banking.LogFile);
      Assert.Contains("Name=\"Synchronize\"", trace);
      Assert.Contains("Font=\"Tahoma\"", trace);
      Assert.DoesNotContain("Name=\"EnterBlz\"", trace);
    }

    [Fact]
    public void ContactWizardTakesWhatTheUserTypesFromWizardXml()
    {
      using TestBank bank = new TestBank();
      string typed = Path.Combine(bank.Dir, "Wizard.xml");
      // Wizard.xml in the bank's directory supplies what the user would type. With PIN 99999 the
      // bank refuses, and the wizard returns null.
      File.WriteAllText(typed, "<Wizard Name=\"Max\" BankCode=\"12030000\" UserID=\"max\" Pin=\"99999\"/>");
      Assert.Null(bank.Banking.ShowContactWizard(IntPtr.Zero));

      File.WriteAllText(typed, "<Wizard Name=\"Max\" BankCode=\"12030000\" UserID=\"max\" Pin=\"12345\"/>");
      Contact contact = bank.Banking.ShowContactWizard(IntPtr.Zero);

      Assert.Equal(("Max", 2, false), (contact.Name, contact.Accounts.Count, contact.NeedSynchronization));
      // With the right PIN, the wizard creates the contact and adds it to the bank's contact list
      // exactly once.
      Assert.Same(contact, Assert.Single(Enumerable.Range(0, bank.Contacts.Count).Select(bank.Contacts.GetContact)));
      // A fresh Banking on the same directory reads the same Wizard.xml and again yields a contact
      // with both accounts.
      Assert.Equal(2, new Banking { DataDirectory = bank.Dir }.ShowContactWizard(IntPtr.Zero).Accounts.Count);
    }

    [Fact]
    public void WizardWithoutBankOrPinCreatesNothing()
    {
      using TestBank bank = new TestBank();
      // Without Wizard.xml the wizard returns null and adds no contact.
      Assert.Null(bank.Banking.ShowContactWizard(IntPtr.Zero));
      Assert.Equal(0, bank.Contacts.Count);

      Contact contact = new Contact();
      contact.Parameters = bank.Banking.FindByBankcode(TestBank.BankCode).GetParameters(SecurityMediaType.PinTanConnection);
      contact.Parameters.GetParameter("UserID").Value = "max";
      // No contact for max is in the list to take the PIN from, so Create leaves this contact
      // needing synchronisation. Its return value is not checked.
      contact.Create(IntPtr.Zero, SecurityMediaType.PinTanConnection, "", true);
      Assert.True(contact.NeedSynchronization);
    }

    [Fact]
    public void ContactsConsoleShowsTheStoredContacts()
    {
      using TestBank bank = new TestBank();
      bank.Banking.LoggingHbci = true;
      bank.NewContact().Save();

      bank.Banking.ShowContactsConsole(IntPtr.Zero);

      // The Items value is the stored contacts' names; with a single saved contact it is just max.
      Assert.Contains("Name=\"Contacts\" Items=\"max\"", File.ReadAllText(bank.Banking.LogFile));
    }

    [Fact]
    public void AccountsComeFromTheBanksUserData()
    {
      using TestBank bank = new TestBank();
      Contact contact = bank.NewContact();
      Account giro = contact.Accounts.GetAccount(0);
      Account depot = contact.Accounts.GetAccount(1);

      // Index 0 is the current account and index 1 the depot.
      Assert.Equal(("Girokonto", "DE45120300001234567890", "12030000", "Max Mustermann", AccountType.Bank), (giro.Name, giro.Iban, giro.Bankcode, giro.Accountholder, giro.Type));
      Assert.True(giro.SupportedTypes.Exist("HKSAL") && giro.SupportedTypes.Exist("HKCCS"));
      // HKCAZ must be absent, so the supported types are per account and not every type the bank
      // knows.
      Assert.False(giro.SupportedTypes.Exist("HKCAZ"));
      // SepaDescriptors is a semicolon-separated list; only its first pain.001 entry is pinned.
      Assert.StartsWith("urn:iso:std:iso:20022:tech:xsd:pain.001.001.09;", giro.SepaDescriptors);
      Assert.False(giro.IsSecuritiesAccount);
      // A Portfolio account counts as a securities account and not as an insurance one.
      Assert.Equal((AccountType.Portfolio, true, false), (depot.Type, depot.IsSecuritiesAccount, depot.IsInsuranceAccount));
    }

    [Fact]
    public void FindAccountMatchesNumbersAndSections()
    {
      using TestBank bank = new TestBank();
      Accounts accounts = bank.NewContact().Accounts;

      Assert.Equal("Girokonto", accounts.FindAccount("1234567890", "", "EUR", false).Name);
      // Spaces inside the number do not stop a match.
      Assert.Equal("Girokonto", accounts.FindAccount("12 3456 7890", "", "EUR", false).Name);
      // A dash-separated fragment of the current account's number finds nothing.
      Assert.Null(accounts.FindAccount("3456-7890", "", "EUR", false));
      // With the securities flag set, the depot is found by 98765 and by its spaced form.
      Assert.Equal("Depot", accounts.FindAccount("98765", "", "EUR", true).Name);
      Assert.Equal("Depot", accounts.FindAccount("98 765", "", "EUR", true).Name);
      // A currency other than the account's gives null even when the number matches.
      Assert.Null(accounts.FindAccount("1234567890", "", "USD", false));
      // The IBAN alone is enough; its account part 9876543210 leads to the depot.
      Assert.Equal("Depot", accounts.FindAccount("DE50120300009876543210").Name);
    }

    [Fact]
    public void SecurityFunctionsAndTanMedia()
    {
      using TestBank bank = new TestBank();
      Contact contact = bank.NewContact();
      // Index 1 is the second of the two functions, which is not selected at first.
      SecurityFunction push = contact.SecurityFunctions.GetSecurityFunction(1);

      Assert.Equal(2, contact.SecurityFunctions.Count);
      Assert.Equal(("pushTAN", "Handy", false), (push.ShortName, push.MediumDescription, push.IsSelectedSecurity));
      // Selecting a function makes it the contact's default security function, which changes to
      // 946.
      push.Select();
      Assert.True(push.IsSelectedSecurity);
      Assert.Equal("946", contact.DefaultSecurityFunction);
      Assert.Equal(("Tablet", true), (contact.TanMedien.GetTanMedium(1).Name, contact.TanMedien.GetTanMedium(1).IsActive));

      // The collections' indexers replace the item at the index.
      int types = contact.SupportedTypes.Count;
      (contact.SecurityFunctions[0], contact.TanMedien[0], contact.Accounts[0], contact.SupportedTypes[0]) = (push, contact.TanMedien[1], contact.Accounts[1], "HIXYZS");
      // Every count equals its value before the tuple assignment, which shows that the sets
      // overwrote items rather than inserted them.
      Assert.Equal((2, 2, 2, types), (contact.SecurityFunctions.Count, contact.TanMedien.Count, contact.Accounts.Count, contact.SupportedTypes.Count));
      Assert.Same(push, contact.SecurityFunctions.GetSecurityFunction(0));
    }

    [Fact]
    public void ActionsAnswerForAPinTanContact()
    {
      using TestBank bank = new TestBank();
      Actions actions = bank.NewContact().Actions;

      Assert.True(actions.IsPinTan && actions.SepaSupported && actions.TanMediumSupported);
      Assert.True(actions.CanChangePin && actions.CanLockPin && actions.CanChangeTanMethod && actions.CanSelectTanMedium);
      Assert.False(actions.CanUnlockPin || actions.CanShowTanList || actions.CanChangeKeys || actions.IsWebScraping || actions.NeedSynchronisation);
      Assert.Equal((5, 20), (actions.MinPinLength, actions.MaxPinLength));
      // The requirement text states the same 5 to 20 limits as MinPinLength and MaxPinLength.
      Assert.Equal("Die PIN muss 5 bis 20 Zeichen lang sein.", actions.GetPinRequirements());
    }

    [Fact]
    public void LockAndUnlockPinChangeTheBanksAnswer()
    {
      using TestBank bank = new TestBank();
      Contact contact = bank.NewContact();

      Assert.True(contact.Actions.LockPin(IntPtr.Zero));
      Assert.False(contact.Authenticate("12345"));
      // A second lock fails while the PIN is locked, and during the lock even the right PIN is
      // refused.
      Assert.False(contact.Actions.LockPin(IntPtr.Zero));
      Assert.True(contact.Actions.UnlockPin(IntPtr.Zero));
      Assert.True(contact.Authenticate("12345"));
    }

    [Fact]
    public void DialogActionsApplyWhereTheContactAllows()
    {
      using TestBank bank = new TestBank();
      Contact contact = bank.NewContact();
      Actions actions = contact.Actions;

      Assert.True(actions.ChangeTanMethod(IntPtr.Zero));
      // Without a window, ChangeTanMethod switches to the second function, 946, and
      // SelectTanMedium picks the second medium.
      Assert.Equal("946", contact.DefaultSecurityFunction);
      Assert.True(actions.SelectTanMedium(IntPtr.Zero));
      Assert.Equal("Tablet", contact.TanMediumDescription);
      Assert.True(actions.ChangePin(IntPtr.Zero) && actions.EditTanMediumList(IntPtr.Zero) && actions.ChangeUserId(IntPtr.Zero));
      // TAN list and key actions return false for this PIN/TAN contact, in line with
      // CanShowTanList and CanChangeKeys being false.
      Assert.False(actions.ShowTanList(IntPtr.Zero) || actions.RequestTanList(IntPtr.Zero) || actions.LockTanList(IntPtr.Zero) || actions.ActivateTanList(IntPtr.Zero));
      Assert.False(actions.SelectKeyfile(IntPtr.Zero) || actions.LockKeys(IntPtr.Zero) || actions.GenerateIniLetter(IntPtr.Zero) || actions.ChangeKeys(IntPtr.Zero));
    }

    [Fact]
    public void ChangePassphraseSetsTheNewPin()
    {
      using TestBank bank = new TestBank();
      Contact contact = bank.NewContact();

      // A wrong old PIN leaves the PIN unchanged. The right one replaces it, after which only the
      // new PIN authenticates.
      Assert.False(contact.Actions.ChangePassphrase(IntPtr.Zero, "00000", "67890"));
      Assert.True(contact.Actions.ChangePassphrase(IntPtr.Zero, "12345", "67890"));

      Assert.True(contact.Authenticate("67890"));
      Assert.False(contact.Authenticate("12345"));
    }

    [Fact]
    public void ConnectOpensADialogWithTheBank()
    {
      using TestBank bank = new TestBank();
      Contact contact = bank.NewContact();
      Connection connection = bank.Connect(contact);

      Assert.True(connection.IsConnected());
      // The bank's notices are available right after connecting.
      Assert.Equal("Wartungsarbeiten am Sonntag von 2 bis 4 Uhr.", connection.BankNotices);
      Assert.True(connection.Disconnect());
      Assert.False(connection.IsConnected());
      // Disconnect also clears Contact, so reconnecting has to pass the contact and the PIN again.
      Assert.Null(connection.Contact);
      Assert.True(connection.Connect(contact, "12345", IntPtr.Zero));
      Assert.Equal("Wartungsarbeiten am Sonntag von 2 bis 4 Uhr.", connection.BankNotices);
    }

    [Fact]
    public void ConnectWithAWrongPinIsRefused()
    {
      using TestBank bank = new TestBank();
      Contact contact = bank.NewContact();

      Exception error = Assert.ThrowsAny<Exception>(() => bank.Connect(contact, "00000"));

      // A wrong PIN makes connecting throw, and the message carries the bank's refusal.
      Assert.Contains("PIN falsch", error.Message);
    }

    [Fact]
    public void ConnectionTalksToItsSimulationFile()
    {
      using TestBank bank = new TestBank();
      Contact contact = bank.NewContact();
      string simulation = Path.Combine(bank.Dir, "simulation.xml");
      // The simulation file copies the bank's file with the notice text changed. A notice starting
      // with Simulation therefore shows the connection read SimulationFile and not the bank's own
      // file.
      File.WriteAllText(simulation, File.ReadAllText(Path.Combine(bank.Dir, TestBank.BankCode + ".bank.xml")).Replace("Wartungsarbeiten", "Simulation"));

      Connection connection = new Connection { SimulationFile = simulation };
      connection.Connect(contact, "12345", IntPtr.Zero);

      Assert.StartsWith("Simulation", connection.BankNotices);
    }

    [Fact]
    public void ExecuteOrderReportsTheBanksRefusal()
    {
      using TestBank bank = new TestBank();
      Contact contact = bank.NewContact();
      SendRemittance remittance = new SendRemittance { PaymentType = TransactionType.SinglePayment };
      // The order is sent from account 1, the depot. HKCCS was shown above as supported only by
      // the current account.
      remittance.SetContext(bank.Connect(contact), contact.Accounts.GetAccount(1));
      remittance.Orders.Add(new Order { Name = "Stadtwerke", Iban = "DE89370400440532013000", Bic = "COBADEFFXXX", Amount = 42.10m, Currency = "EUR", Purpose = "Abschlag" });

      Assert.False(remittance.Send(IntPtr.Zero));

      // The refusal comes back as result code 9210 with a message naming HKCCS. The message still
      // counts as sent, and the order is marked not accepted.
      Assert.Equal(9210, remittance.ResultCode);
      Assert.True(remittance.HasMessageBeenSent);
      Assert.Contains("HKCCS ist für dieses Konto nicht zugelassen", remittance.ErrorMessage);
      Assert.False(remittance.Orders.GetOrder(0).Accepted);
    }
  }
}
