// The library's example: a client program that looks up a bank, converts an IBAN, sets up a contact with the
// simulated bank (12030000.bank.xml, copied to a temporary data folder), connects, lists the accounts and shows the
// balance and the statements of the first account.
using Lannetra.Components.OnlineBanking;

string dataDir = Path.Combine(Path.GetTempPath(), "onlinebanking-example");
Directory.CreateDirectory(dataDir);
// The last argument lets the copy overwrite a file left in the fixed folder by an earlier run.
// Without it, File.Copy throws an IOException when the target already exists.
File.Copy(Path.Combine(AppContext.BaseDirectory, "12030000.bank.xml"), Path.Combine(dataDir, "12030000.bank.xml"), true);

// DataDirectory points at the folder holding the copied file. That file's name starts with the
// same bank code, 12030000, that the next line looks up.
Banking banking = new Banking { DataDirectory = dataDir };
BankInfo bank = banking.FindByBankcode("12030000");
Console.WriteLine($"Bank: {bank.Bankname}, BIC {bank.BIC}, PIN/TAN: {bank.HasPinTanConnection}");

IbanConverter converter = new IbanConverter();
IbanConverterResponse iban = converter.RetrieveIbanAndBic("12030000", "1234567897", "");
Console.WriteLine($"IBAN: {iban.Iban} {iban.Bic} ({iban.Status}), check: {converter.CheckIban(iban.Iban)}");

Contacts contacts = banking.GetContacts("");
Contact contact = new Contact { Name = "Max" };
contact.Parameters = bank.GetParameters(SecurityMediaType.PinTanConnection);
contact.Parameters.GetParameter("UserID").Value = "max";
// The same PIN string, 12345, is given here when the contact is created and again to Connect
// below.
contact.Create(IntPtr.Zero, SecurityMediaType.PinTanConnection, "12345", false);
contact.Save();
contacts.Add(contact);
Console.WriteLine($"Contact saved: {contact.Name} at {contact.Bankname}");

Connection connection = new Connection();
connection.Connect(contact, "12345", IntPtr.Zero);
Console.WriteLine($"Connected: {connection.IsConnected()}, bank notice: {connection.BankNotices}");
for (int i = 0; i < contact.Accounts.Count; i++)
{
  Account account = contact.Accounts.GetAccount(i);
  Console.WriteLine($"Account {account.Accountnumber} {account.Iban} {account.Name} ({account.Type})");
}

Account first = contact.Accounts.GetAccount(0);
RetrieveBalance balance = new RetrieveBalance();
balance.SetContext(connection, first);
balance.Retrieve(IntPtr.Zero);
Console.WriteLine($"Balance: {balance.BalanceAmount} {balance.BalanceCurrency} on {balance.BalanceDate:d}");

RetrieveStatements statements = new RetrieveStatements();
statements.SetContext(connection, first);
statements.Retrieve(IntPtr.Zero, false, DateTime.Today, DateTime.Today);
for (int i = 0; i < statements.Statements.Count; i++)
{
  Statement statement = statements.Statements.GetItem(i);
  Console.WriteLine($"{statement.EntryDate:d} {statement.Amount,10} {statement.Payee} {statement.SepaPurpose}");
}

connection.Disconnect();
// The recursive delete removes the folder together with the copied bank file and anything else
// written into it during the run. Without true, Directory.Delete throws on a folder that is not
// empty.
Directory.Delete(dataDir, true);
