using Lannetra.Components.OnlineBanking;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OnlineBanking.Tests
{
  /// <summary>A temporary data folder holding a bank file from Data/, used as a client program uses the library.</summary>
  internal sealed class TestBank : IDisposable
  {
    public const string BankCode = "12030000";

    public TestBank(string bankFile = "bank.xml")
    {
      // A new GUID names each folder, so no two TestBank objects share files.
      Dir = Path.Combine(Path.GetTempPath(), "ob-tests-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Dir);
      // Null leaves no bank file; otherwise the copy is named after BankCode, the code NewContact
      // looks up.
      if (bankFile != null)
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", bankFile), Path.Combine(Dir, BankCode + ".bank.xml"));
      Banking = new Banking { DataDirectory = Dir };
      Contacts = Banking.GetContacts("");
    }

    public string Dir { get; }
    public Banking Banking { get; }
    public Contacts Contacts { get; }

    /// <summary>A PIN/TAN contact set up and synchronised with the bank, as a client does it.</summary>
    public Contact NewContact(string userId = "max", string pin = "12345")
    {
      Contact contact = new Contact { Name = userId };
      contact.Parameters = Banking.FindByBankcode(BankCode).GetParameters(SecurityMediaType.PinTanConnection);
      contact.Parameters.GetParameter("UserID").Value = userId;
      contact.Create(IntPtr.Zero, SecurityMediaType.PinTanConnection, pin, false);
      return contact;
    }

    /// <summary>Changes the bank file, as the bank's data would change before a client's next dialog.</summary>
    public void ChangeBank(string from, string to)
    {
      string file = Path.Combine(Dir, BankCode + ".bank.xml");
      // Replaces every occurrence of from; if from is absent, the file stays unchanged.
      File.WriteAllText(file, File.ReadAllText(file).Replace(from, to));
    }

    public Connection Connect(Contact contact, string pin = "12345")
    {
      Connection connection = new Connection();
      connection.Connect(contact, pin, IntPtr.Zero);
      return connection;
    }

    public void Dispose()
    {
      // Recursive, so files written into the folder after setup are removed too.
      Directory.Delete(Dir, true);
    }
  }
}
