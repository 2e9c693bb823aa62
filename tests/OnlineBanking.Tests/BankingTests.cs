/*
 * Tests of the banking entry points: product and logging settings, the bank directory lookup by
 * bank code, account-number checks, the loyalty-program mapping and the IBAN converter. Most tests
 * build a fresh Banking and only read directory data. The first test uses a TestBank instead,
 * disposed by its using declaration, because it connects and then reads the log file in that
 * bank's directory.
 */
using Lannetra.Components.OnlineBanking;

namespace OnlineBanking.Tests
{
  public class BankingTests
  {
    [Fact]
    public void SettingsAndProductInformation()
    {
      using TestBank bank = new TestBank();
      bank.Banking.SetProductNameAndVersion("Kasse", "7.1");
      // Logging is switched on before the connection below, so that the start of the connection's
      // dialog can be found in the log file afterwards.
      bank.Banking.LoggingHbci = true;

      Assert.Equal(("Kasse", "7.1"), (bank.Banking.ProductName, bank.Banking.ProductVersion));
      // LogFile is expected to be LogFileName joined to the bank's directory, so a relative file
      // name ends up under that directory.
      Assert.Equal(Path.Combine(bank.Dir, bank.Banking.LogFileName), bank.Banking.LogFile);
      // Only a non-empty version string is required; no particular value is pinned.
      Assert.False(string.IsNullOrEmpty(bank.Banking.VersionDDBAC));

      bank.Connect(bank.NewContact()).Disconnect();
      // The logged dialog start carries the bank code and the user id of the new contact, here
      // 12030000 and max.
      Assert.Contains("BeginDialog 12030000 max", File.ReadAllText(bank.Banking.LogFile));
    }

    [Fact]
    public void FindByBankcodeAnswersTheDirectoryEntry()
    {
      Banking banking = new Banking();
      BankInfo info = banking.FindByBankcode("12030000");

      Assert.Equal(("Deutsche Kreditbank Berlin", "BYLADEM1001", "12030000"), (info.Bankname, info.BIC, info.ConnectionBankcode));
      Assert.True(info.HasPinTanConnection);
      Assert.False(info.HasWebscrapingConnection);
      // FinTS version and PIN rules are asked for per security medium, so each getter takes the
      // connection type; for PIN/TAN the bank expects version 300 and a PIN of 5 to 20 characters.
      Assert.Equal("300", info.GetFinTSVersion(SecurityMediaType.PinTanConnection));
      Assert.Equal((5, 20, "PIN"), (info.GetMinPinLength(SecurityMediaType.PinTanConnection), info.GetMaxPinLength(SecurityMediaType.PinTanConnection), info.GetPinLabel(SecurityMediaType.PinTanConnection)));
      Assert.NotNull(info.GetParameters(SecurityMediaType.PinTanConnection).GetParameter("UserID"));
      Assert.Contains("12030000", info.Xml);
      // An unknown bank code yields null rather than an exception, so callers of FindByBankcode
      // have to check the result.
      Assert.Null(banking.FindByBankcode("99999999"));
    }

    [Fact]
    public void ChipcardAndKeyFileConnectionsFollowTheRdhVersions()
    {
      BankInfo commerzbank = new Banking().FindByBankcode("37040044");
      BankInfo deutscheBank = new Banking().FindByBankcode("10070000");

      // One bank code offers both chip card and key file access, the other only key files.
      Assert.True(commerzbank.HasChipcardConnection && commerzbank.HasKeyFileConnection);
      Assert.True(deutscheBank.HasKeyFileConnection);
      Assert.False(deutscheBank.HasChipcardConnection);
      // Asking for the parameters of a medium the bank does not offer gives null.
      Assert.Null(deutscheBank.GetParameters(SecurityMediaType.ChipCardConnection));
    }

    [Fact]
    public void CheckAccountNumberUsesTheBanksMethod()
    {
      Assert.True(BankInfo.CheckAccountNumber("12030000", "1234567897"));
      // The two numbers differ only in their last digit, and only the first passes bank 12030000's
      // check.
      Assert.False(BankInfo.CheckAccountNumber("12030000", "1234567890"));
      // The number that fails for 12030000 passes for 50010517, so the result depends on each
      // bank's method and not on the number alone.
      Assert.True(new Banking().FindByBankcode("50010517").CheckAccountNumber("1234567890"));
      // An unknown bank code makes the static check return false instead of throwing.
      Assert.False(BankInfo.CheckAccountNumber("99999999", "1234567897"));
    }

    [Fact]
    public void LoyaltyProgramsAreMappedToTheirBankCodes()
    {
      Banking banking = new Banking();
      LoyaltyPrograms programs = banking.LoyaltyPrograms;

      Assert.Equal(10, programs.Count);
      // Loyalty programs carry a connection bank code with an LYT- prefix instead of digits.
      // Single fails the test if two programs share that code.
      LoyaltyProgram flyingBlue = programs.Cast<LoyaltyProgram>().Single(p => p.ConnectionBankcode == "LYT-FLYB");
      Assert.Equal(("Flying Blue", "01005005"), (flyingBlue.Name, flyingBlue.Bankcode));
      // Looking up a program's numeric bank code through FindByBankcode answers with that
      // program's LYT- connection code.
      Assert.Equal("LYT-PAYB", banking.FindByBankcode("01002000").ConnectionBankcode);
    }

    [Fact]
    public void IbanConverterChecksAndConverts()
    {
      IbanConverter converter = new IbanConverter();

      // A German IBAN has 22 characters: DE, two check digits, the 8-digit bank code and the
      // 10-digit account number. The check digits follow the mod 97 rule, so changing 89 to 88
      // gives INVALID_IBAN, while dropping the last character gives MAL_FORMED_IBAN.
      Assert.Equal(IbanConverterStatus.OK, converter.CheckIban("DE89370400440532013000"));
      Assert.Equal(IbanConverterStatus.INVALID_IBAN, converter.CheckIban("DE88370400440532013000"));
      Assert.Equal(IbanConverterStatus.MAL_FORMED_IBAN, converter.CheckIban("DE8937040044053201300"));

      IbanConverterResponse account = converter.RetrieveAccountNumberAndBankCode("DE89370400440532013000");
      // The account part 0532013000 comes back without its leading zero, as 532013000.
      Assert.Equal(("37040044", "532013000", true), (account.BankCode, account.AccountNumber, account.Success));
      Assert.Equal("COBADEFFXXX", converter.RetrieveBicForIban("DE89370400440532013000").Bic);
      Assert.Equal("BYLADEM1001", converter.RetrieveBicForBankCode("12030000").Bic);

      IbanConverterResponse unknownBank = converter.RetrieveBicForBankCode("99999999");
      // An unknown bank code is reported through Status and Success, not by an exception.
      Assert.Equal((IbanConverterStatus.INVALID_BANK_CODE, false), (unknownBank.Status, unknownBank.Success));

      IbanConverterResponse iban = converter.RetrieveIbanAndBic("12030000", "1234567897", "");
      Assert.Equal(("DE50120300001234567897", "BYLADEM1001"), (iban.Iban, iban.Bic));
      IbanConverterResponse invalid = converter.RetrieveIbanAndBic("12030000", "1234567890", "");
      // An account number that fails the bank's check yields INVALID_ACCOUNT_NUMBER instead of an
      // IBAN, the same verdict CheckAccountNumber gives above.
      Assert.Equal((IbanConverterStatus.INVALID_ACCOUNT_NUMBER, false), (invalid.Status, invalid.Success));
    }
  }
}
