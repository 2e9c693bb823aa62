/*
 * Tests of finding the card reader and reading a money card, driven by a reader description file.
 * WriteChipdrive copies the Chipdrive.xml template from the test output's Data folder into the
 * bank's directory. It sets the template's Attached attribute and can strip its child elements to
 * model a reader without a card. Each test writes the file before it creates the CardTerminal or
 * MoneyCard it checks. The outcome depends on whether the file exists at that moment and what it
 * holds.
 */
using System.Xml.Linq;
using Lannetra.Components.OnlineBanking;

namespace OnlineBanking.Tests
{
  public class CardTests
  {
    static void WriteChipdrive(TestBank bank, bool withCard = true, bool attached = true)
    {
      XElement reader = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Data", "Chipdrive.xml"));
      // The boolean is written as its text form, true or false, on the reader element.
      reader.SetAttributeValue("Attached", attached);
      // Removing only the child elements keeps the reader element itself, so the reader is still
      // found but reports no card.
      if (!withCard)
        reader.Elements().Remove();
      reader.Save(Path.Combine(bank.Dir, "Chipdrive.xml"));
    }

    [Fact]
    public void InitializeReaderFindsTheReaderAndTheCard()
    {
      using TestBank bank = new TestBank(null);
      WriteChipdrive(bank);
      CardTerminal terminal = new CardTerminal();

      // The reader and card properties checked below are read only after this call has filled
      // them.
      terminal.InitializeReader();

      Assert.Equal("REINER SCT cyberJack RFID komfort", terminal.Name);
      Assert.True(terminal.HasChipcardReader && terminal.SecureChipcardReader && terminal.Secoder);
      Assert.True(terminal.ChipcardTerminalAttached && terminal.ChipcardInserted);
    }

    [Fact]
    public void InitializeReaderWithoutCardOrReader()
    {
      using TestBank bank = new TestBank(null);
      CardTerminal none = new CardTerminal();
      // This terminal is initialised before any reader file exists. The second is initialised
      // after a reader without a card is written. One test thus covers both a missing reader and a
      // missing card.
      none.InitializeReader();
      WriteChipdrive(bank, false);
      CardTerminal empty = new CardTerminal();
      empty.InitializeReader();

      Assert.False(none.HasChipcardReader);
      Assert.True(empty.HasChipcardReader && empty.ChipcardTerminalAttached);
      Assert.False(empty.ChipcardInserted);
    }

    [Fact]
    public void ReaderNotAttachedIsThereButItsTerminalDoesNotOpen()
    {
      using TestBank bank = new TestBank(null);
      WriteChipdrive(bank, attached: false);
      CardTerminal terminal = new CardTerminal();

      terminal.InitializeReader();

      Assert.True(terminal.HasChipcardReader);
      // A reader that is present but not attached reports neither an open terminal nor a card.
      Assert.False(terminal.ChipcardTerminalAttached || terminal.ChipcardInserted);
      // Reading a money card through a detached reader throws.
      Assert.ThrowsAny<Exception>(() => new MoneyCard().Read());
    }

    [Fact]
    public void ShowChipcardReaderShowsItsPage()
    {
      using TestBank bank = new TestBank(null);
      bank.Banking.LoggingHbci = true;
      WriteChipdrive(bank);

      // IntPtr.Zero passes no parent window handle.
      new CardTerminal().ShowChipcardReader(IntPtr.Zero);

      // The expected text has the form in which a shown dialog page is traced: Name first, then
      // Items holding the reader's name.
      Assert.Contains("Name=\"ChipcardReaders\" Items=\"REINER SCT cyberJack RFID komfort\"", File.ReadAllText(bank.Banking.LogFile));
    }

    [Fact]
    public void ReadTakesTheGeldKartesDataAndTransactions()
    {
      using TestBank bank = new TestBank(null);
      WriteChipdrive(bank);
      MoneyCard card = new MoneyCard();

      card.Read();

      Assert.Equal(("12030000", "6726010012345678", 12.50m, "EUR", 1), (card.Bankcode, card.CardNumber, card.Balance, card.Currency, card.CardType));
      Assert.Equal((new DateTime(2028, 12, 31), 4, 17), (card.ExpiryDate, card.LastSequenceNumberCharge, card.LastSequenceNumberPayment));
      Assert.Equal(2, card.MoneyCardTransactions.Count);
      MoneyCardTransaction load = card.MoneyCardTransactions.GetMoneyCardTransaction(0);
      // The load's NewBalance of 62.50 is 50.00 above 12.50, so the balance before the load was
      // 12.50. The payment at index 1 follows it in the list.
      Assert.Equal((MoneyCardTransactionType.LoadPurse, 50.00m, 62.50m), (load.Type, load.Amount, load.NewBalance));
      Assert.Equal(MoneyCardTransactionType.Payment, card.MoneyCardTransactions.GetMoneyCardTransaction(1).Type);
    }

    [Fact]
    public void ReadWithoutReaderOrCardThrows()
    {
      using TestBank bank = new TestBank(null);
      // The message tells the two failures apart. With no reader file it mentions the missing card
      // reader; after a reader without a card is written, it mentions the missing card.
      Assert.Contains("Kein Chipkartenleser", Assert.ThrowsAny<Exception>(() => new MoneyCard().Read()).Message);
      WriteChipdrive(bank, false);
      Assert.Contains("Keine Karte", Assert.ThrowsAny<Exception>(() => new MoneyCard().Read()).Message);
    }
  }
}
