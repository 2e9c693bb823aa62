/*
 * Runs the library's read-only account jobs against a simulated bank loaded from an XML file. The
 * jobs covered are balances, MT940 and camt statements, card and building-savings bookings,
 * portfolios, transfer accounts, and electronic statements with receipts. A test may first rewrite
 * that file through ChangeBank and then calls Connect, so a fresh contact and connection see the
 * changed bank. Job then binds a new job to that connection and to one account found by number.
 * The List helpers turn the index-based collections the jobs return into lists that the assertions
 * compare with LINQ. Dispose disconnects and releases the simulated bank after each test.
 */
using Lannetra.Components.OnlineBanking;

namespace OnlineBanking.Tests
{
  /// <summary>Account information jobs against Data/info.bank.xml: a giro account, a call money account with PDF
  /// statements, a credit card, a building-savings contract, a securities account and a fund account.</summary>
  public sealed class InfoJobTests : IDisposable
  {
    /// <summary>
    /// Account numbers as the contact knows them; the securities and fund accounts appear as
    /// literals in their own tests.
    /// </summary>
    const string Giro = "1234567890", CallMoney = "9876543210", Card = "4111111111111111", Savings = "7000123456";
    /// <summary>
    /// Start of the dated ranges: bookings entered before it leave those statements and are folded
    /// into their opening balance, as the giro and savings tests show.
    /// </summary>
    static readonly DateTime From = new DateTime(2026, 11, 15);
    /// <summary>
    /// xUnit creates one instance of the class per test, so each test gets its own simulated bank
    /// and a ChangeBank in one test never reaches another.
    /// </summary>
    readonly TestBank bank = new TestBank("info.bank.xml");
    /// <summary>
    /// Set only by Connect; Dispose calls Disconnect on the connection, so every test has to reach
    /// Connect.
    /// </summary>
    Contact contact;
    Connection connection;

    public void Dispose()
    {
      connection.Disconnect();
      bank.Dispose();
    }

    /// <summary>
    /// Kept out of the constructor so a test can call ChangeBank first: the contact and connection
    /// are built from the bank as it stands at this call.
    /// </summary>
    void Connect()
    {
      contact = bank.NewContact();
      connection = bank.Connect(contact);
    }

    Account Account(string number)
    {
      // Searches the current contact on each call instead of caching, so Connect must have run
      // before any job or parameter query uses an account.
      return contact.Accounts.FindAccount(number, "", "EUR", false);
    }

    /// <summary>
    /// Every job gets the live connection and its account through SetContext before Retrieve or any
    /// other call on it.
    /// </summary>
    T Job<T>(string number) where T : ExecuteOrder, new()
    {
      T job = new T();
      job.SetContext(connection, Account(number));
      return job;
    }

    /// <summary>
    /// Statements offers Count and GetItem instead of an enumerator; walking the indexes 0 to
    /// Count-1 keeps the bank's booking order, which the amount sequences below depend on.
    /// </summary>
    static List<Statement> List(Statements statements)
    {
      return Enumerable.Range(0, statements.Count).Select(statements.GetItem).ToList();
    }

    /// <summary>
    /// Same index walk for electronic statements, keeping the order in which the bank lists them.
    /// </summary>
    static List<ElectronicStatement> List(ElectronicStatements statements)
    {
      return Enumerable.Range(0, statements.Count).Select(statements.GetItem).ToList();
    }

    [Fact]
    public void BalanceIsTheOpeningBalancePlusBookedBookings()
    {
      Connect();
      RetrieveBalance balance = Job<RetrieveBalance>(Giro);

      Assert.True(balance.Retrieve(IntPtr.Zero));
      // Booked balance = opening 1010 plus the booked bookings -42.10 + 2500 - 800 = 2667.90,
      // dated today.
      Assert.Equal((2667.90m, "EUR", DateTime.Today), (balance.BalanceAmount, balance.BalanceCurrency, balance.BalanceDate));
      // Available amount = balance plus the overdraft line: 2667.90 + 500 = 3167.90.
      Assert.Equal((500m, 3167.90m), (balance.OverdraftLimitAmount, balance.AvailableAmount));
      // Only this value includes the pending debit of -19.99: 2667.90 - 19.99 = 2647.91.
      Assert.Equal(2647.91m, balance.NonBookedBalanceAmount);
    }

    [Fact]
    public void OverdrawnBalanceIsNegativeAlsoWithPendingBookings()
    {
      // Lowering the stored balance attribute by 4000 shifts every derived balance by the same
      // amount.
      bank.ChangeBank("Balance=\"1000.00\"", "Balance=\"-3000.00\"");
      Connect();
      RetrieveBalance balance = Job<RetrieveBalance>(Giro);

      Assert.True(balance.Retrieve(IntPtr.Zero));
      // 2667.90 - 4000 = -1332.10 and, with the pending -19.99, -1352.09; the negative sign
      // survives both sums.
      Assert.Equal((-1332.10m, -1352.09m), (balance.BalanceAmount, balance.NonBookedBalanceAmount));
    }

    [Fact]
    public void CreditCardBalanceComesFromDKKKS()
    {
      Connect();
      RetrieveBalance balance = Job<RetrieveBalance>(Card);

      Assert.True(balance.Retrieve(IntPtr.Zero));
      // The card balance comes from the card job; its non-booked value is asserted as 60, the size
      // of the single pending card line that the statement test sees as -60.
      Assert.Equal((-177.50m, 60m), (balance.BalanceAmount, balance.NonBookedBalanceAmount));
    }

    [Fact]
    public void BalanceNeedsHKSALOrDKKKS()
    {
      Connect();

      // Account 3000000001 is the securities account, which offers neither job: Retrieve throws
      // instead of returning false, and the message names both jobs.
      Exception refused = Assert.Throws<Exception>(() => Job<RetrieveBalance>("3000000001").Retrieve(IntPtr.Zero));
      Assert.Contains("HKSAL/DKKKS", refused.Message);
    }

    [Fact]
    public void Mt940StatementsHoldTheBookedAndTheNonBookedBookings()
    {
      Connect();
      RetrieveStatements statements = Job<RetrieveStatements>(Giro);
      // With a storage path set, the job writes the raw MT940 into that folder; the file check
      // further down depends on it.
      statements.StatementsStoragePath = bank.Dir;

      // The giro account accepts a custom start date reaching back 3650 days from today.
      Assert.True(statements.SupportCustomDate(Account(Giro)));
      Assert.Equal(DateTime.Today.AddDays(-3650), statements.GetEarliestDate(Account(Giro)));
      // false with MinValue dates asks for everything the bank holds, without a date range.
      Assert.True(statements.Retrieve(IntPtr.Zero, false, DateTime.MinValue, DateTime.MinValue));

      // The booking of 2000 lies before the bank's storage period: it is part of the opening balance.
      Assert.Equal((1010m, 2667.90m, 2647.91m), (statements.OpeningBalanceAmount, statements.ClosingBalanceAmount, statements.TotalClosingBalanceAmount));
      // Bank code and account number joined by a slash, not the IBAN.
      Assert.Equal("12030000/1234567890", statements.AccountIdentificationCode);
      List<Statement> booked = List(statements.Statements);
      Assert.Equal(new[] { -42.10m, 2500m, -800m }, booked.Select(s => s.Amount));
      Statement debit = booked[0];
      Assert.Equal(("Stadtwerke Berlin", "E2E-4711", "M-0815", "DE98ZZZ09999999999", "Abschlag November"), (debit.Payee, debit.EndToEndId, debit.MandateReference, debit.CreditorId, debit.SepaPurpose));
      // Entry date and value date differ by one day; the IBAN here is the counterparty's, not the
      // account's own.
      Assert.Equal((new DateTime(2026, 11, 2), new DateTime(2026, 11, 3), 105, "DE02100500000054540402"), (debit.EntryDate, debit.ValidityDate, debit.BusinessTransactionCode, debit.IBAN));
      Statement pending = Assert.Single(List(statements.NonBookedStatements));
      Assert.Equal((-19.99m, "Buchhandlung"), (pending.Amount, pending.Payee));
      // Exactly one stored file matches: its name starts with the account's IBAN and ends in
      // _MT940.TXT.
      Assert.Single(Directory.GetFiles(bank.Dir, "DE45120300001234567890_*_MT940.TXT"));
      // A second call on the same job must not add the pending booking again, so it still holds
      // one.
      Assert.True(statements.Retrieve(IntPtr.Zero, false, DateTime.MinValue, DateTime.MinValue));
      Assert.Single(List(statements.NonBookedStatements));
    }

    [Fact]
    public void StatementsFromADateStartWithTheBalanceOfThatDay()
    {
      Connect();
      RetrieveStatements statements = Job<RetrieveStatements>(Giro);

      // true with From and today restricts the bookings to that range.
      Assert.True(statements.Retrieve(IntPtr.Zero, true, From, DateTime.Today));

      // The -42.10 debit entered before From leaves the list and moves into the opening balance:
      // 1010 - 42.10 = 967.90, dated From.
      Assert.Equal((967.90m, From), (statements.OpeningBalanceAmount, statements.OpeningBalanceDate));
      Assert.Equal(new[] { 2500m, -800m }, List(statements.Statements).Select(s => s.Amount));

      // A range that ends before today ends there, as MT940 and as camt.
      foreach (bool camt in new[] { false, true })
      {
        RetrieveStatements november = Job<RetrieveStatements>(Giro);
        // A new job each round keeps PreferCamt from carrying over from the previous format.
        november.PreferCamt = camt;
        // The range ends before the -800 booking, so only 2500 remains, in both formats alike.
        Assert.True(november.Retrieve(IntPtr.Zero, true, From, new DateTime(2026, 11, 30)));
        Assert.Equal(new[] { 2500m }, List(november.Statements).Select(s => s.Amount));
      }
    }

    [Fact]
    public void CamtStatementsCarryTheSameBookings()
    {
      Connect();
      RetrieveStatements statements = Job<RetrieveStatements>(Giro);
      // PreferCamt makes the job fetch camt instead of MT940; balances and amounts must match the
      // MT940 test.
      statements.PreferCamt = true;
      statements.StatementsStoragePath = bank.Dir;

      Assert.True(statements.Retrieve(IntPtr.Zero, false, DateTime.MinValue, DateTime.MinValue));

      Assert.Equal((1010m, 2667.90m, 2647.91m), (statements.OpeningBalanceAmount, statements.ClosingBalanceAmount, statements.TotalClosingBalanceAmount));
      List<Statement> booked = List(statements.Statements);
      Assert.Equal(new[] { -42.10m, 2500m, -800m }, booked.Select(s => s.Amount));
      Statement debit = booked[0], credit = booked[1];
      // camt also delivers the counterparty BIC and, below, the business transaction text, which
      // the MT940 test does not check.
      Assert.Equal(("Stadtwerke Berlin", "DE02100500000054540402", "BELADEBEXXX", "E2E-4711", "M-0815"), (debit.Payee, debit.IBAN, debit.BIC, debit.EndToEndId, debit.MandateReference));
      Assert.Equal((new DateTime(2026, 11, 3), 105, "Lastschrift", "Abschlag November"), (debit.ValidityDate, debit.BusinessTransactionCode, debit.BusinessTransactionText, debit.SepaPurpose));
      Assert.Equal(("Muster GmbH", "DE89370400440532013000", "COBADEFFXXX"), (credit.Payee, credit.IBAN, credit.BIC));
      Assert.Equal(-19.99m, Assert.Single(List(statements.NonBookedStatements)).Amount);
      // The camt file name carries the IBAN, a date and a running number, and the saved XML keeps
      // the camt.052 namespace.
      string file = Assert.Single(Directory.GetFiles(bank.Dir, "DE45120300001234567890_2026_11_02_CAMT_1.XML"));
      Assert.Contains("urn:iso:std:iso:20022:tech:xsd:camt.052.001.02", File.ReadAllText(file));
    }

    [Fact]
    public void CreditCardStatementsComeFromDKKKU()
    {
      Connect();
      RetrieveStatements statements = Job<RetrieveStatements>(Card);

      Assert.True(statements.Retrieve(IntPtr.Zero, true, From, DateTime.Today));

      // Closing balance -177.50 equals the card balance that the balance test reads from DKKKS.
      Assert.Equal(-177.50m, statements.ClosingBalanceAmount);
      List<Statement> booked = List(statements.Statements);
      Assert.Equal(new[] { -35.50m, -12m }, booked.Select(s => s.Amount));
      // The card booking's two text lines are joined with a newline into Memo.
      Assert.Equal((new DateTime(2026, 11, 18), "Restaurant\nAbendessen"), (booked[0].ValidityDate, booked[0].Memo));
      // Rate links original and booked amount: 13.20 USD / 1.1 = 12, booked as -12.
      Assert.Equal(("USD", 13.20m, 1.1m), (booked[1].CurrencyCode, booked[1].OriginalAmount, booked[1].Rate));
      Assert.Equal(-60m, Assert.Single(List(statements.NonBookedStatements)).Amount);
    }

    [Fact]
    public void CreditCardLineWithoutBookedAmountKeepsTheRateOne()
    {
      // Inserts a card line booked at 0.00 with an original -5.00 USD ahead of the existing later
      // booking.
      bank.ChangeBank("<Booking Date=\"2026-12-08\"", "<Booking Date=\"2026-12-02\" Amount=\"0.00\" Name=\"Gutschein\" OriginalAmount=\"-5.00\" OriginalCurrency=\"USD\"/><Booking Date=\"2026-12-08\"");
      Connect();
      RetrieveStatements statements = Job<RetrieveStatements>(Card);

      Assert.True(statements.Retrieve(IntPtr.Zero, true, From, DateTime.Today));
      // The inserted line comes third, after the two earlier card lines inside the range.
      Statement voucher = List(statements.Statements)[2];
      // With a booked amount of zero no rate can be divided out, so Rate stays 1; OriginalAmount
      // is reported without its sign.
      Assert.Equal((0m, 5m, 1m), (voucher.Amount, voucher.OriginalAmount, voucher.Rate));
    }

    [Fact]
    public void SavingsContractStatementsComeFromDKBUM()
    {
      Connect();
      RetrieveStatements statements = Job<RetrieveStatements>(Savings);

      // SupportCustomDate is false for the savings contract, yet Retrieve still accepts From and
      // today.
      Assert.False(statements.SupportCustomDate(Account(Savings)));
      Assert.True(statements.Retrieve(IntPtr.Zero, true, From, DateTime.Today));

      // The library moves the bookings before the date into the opening balance itself.
      Assert.Equal((2075m, 2175m), (statements.OpeningBalanceAmount, statements.ClosingBalanceAmount));
      // Only the instalment of 100 lies in the range: 2075 + 100 = 2175.
      Statement instalment = Assert.Single(List(statements.Statements));
      Assert.Equal((100m, new DateTime(2026, 11, 30), "Sparrate"), (instalment.Amount, instalment.EntryDate, instalment.Memo));
    }

    [Fact]
    public void SavingsContractOpeningBalanceKeepsItsDebitSign()
    {
      // The same 4000 shift as in the giro test, here applied to the contract's stored balance.
      bank.ChangeBank("Balance=\"2000.00\"", "Balance=\"-2000.00\"");
      Connect();
      RetrieveStatements statements = Job<RetrieveStatements>(Savings);

      Assert.True(statements.Retrieve(IntPtr.Zero, true, From, DateTime.Today));
      // 2075 - 4000 = -1925 and 2175 - 4000 = -1825: the debit sign is kept through the
      // opening-balance sum.
      Assert.Equal((-1925m, -1825m), (statements.OpeningBalanceAmount, statements.ClosingBalanceAmount));
    }

    [Fact]
    public void StatementsNeedAStatementJobOfTheBank()
    {
      Connect();
      // The call money account has only PDF statements and no statement job: IsSupported reports
      // false, and Retrieve below throws instead of returning false.
      Assert.False(Job<RetrieveStatements>(CallMoney).IsSupported(Account(CallMoney)));
      Assert.Throws<Exception>(() => Job<RetrieveStatements>(CallMoney).Retrieve(IntPtr.Zero, false, DateTime.MinValue, DateTime.MinValue));
    }

    [Fact]
    public void PortfolioListsTheHoldings()
    {
      Connect();
      RetrievePortfolio portfolio = Job<RetrievePortfolio>("3000000001");

      Assert.True(portfolio.Retrieve(IntPtr.Zero));

      // Total 7025 = 2105 for the share plus 4920 for the bond; the safekeeping account is the
      // account's own number.
      Assert.Equal((7025m, "EUR", "3000000001"), (portfolio.FinalValueAmount, portfolio.FinalValueCurrencyCode, portfolio.SafekeepingAccount));
      HoldingEntry share = portfolio.HoldingEntries.GetItem(0), bond = portfolio.HoldingEntries.GetItem(1);
      // 10 units at 210.50 give 2105.
      Assert.Equal(("DE0007164600", "716460", 10m, 210.50m, 2105m), (share.ISIN, share.WKN, share.SecuritiesQuantity, share.PricePerUnitAmount, share.ValueAmount));
      // The bond's price currency code is PCT rather than a currency, and its initial price per
      // unit is 99.
      Assert.Equal(("FMT", "PCT", 4920m, 99m), (bond.SecuritiesType, bond.PricePerUnitCurrencyCode, bond.ValueAmount, bond.InitialPricePerUnitAmount));
    }

    [Fact]
    public void FundAccountPositionsComeFromTheBatchJob()
    {
      Connect();
      RetrievePortfolio portfolio = Job<RetrievePortfolio>("3000000002");

      Assert.True(portfolio.Retrieve(IntPtr.Zero));

      // 2255 over two holdings; the first is 12.5 units at 100 = 1250, so the second adds 1005.
      Assert.Equal((2255m, 2), (portfolio.FinalValueAmount, portfolio.HoldingEntries.Count));
      HoldingEntry fund = portfolio.HoldingEntries.GetItem(0);
      // The fund's name arrives in EntryIdentification.
      Assert.Equal(("LU0274208692", "MSCI World ETF", 12.5m, 100m, 1250m), (fund.ISIN, fund.EntryIdentification, fund.SecuritiesQuantity, fund.PricePerUnitAmount, fund.ValueAmount));
      Assert.Equal(new DateTime(2026, 12, 9), fund.DateOfPrice);
    }

    [Fact]
    public void TransferAccountsAreTheKnownPayeeAccountsButTheOwn()
    {
      Connect();
      TransferAccounts accounts = Job<TransferAccounts>(Giro);

      Assert.True(accounts.Retrieve(IntPtr.Zero));

      // Two payee accounts are returned and the giro account itself is not among them; index 1 is
      // the joint account.
      Assert.Equal(2, accounts.Count);
      TransferAccount joint = accounts.GetTransferAccount(1);
      Assert.Equal(("Girokonto", "Erika Mustermann und Max Mustermann", "DE02100500000054540402", "BELADEBEXXX"), (joint.Name, joint.Payee, joint.Iban, joint.Bic));
    }

    [Fact]
    public void Mt940ElectronicStatementIsTheStatementPeriodAndIsReceipted()
    {
      Connect();
      RetrieveElectronicStatement retrieve = Job<RetrieveElectronicStatement>(Giro);
      ElectronicStatementParameter parameter = retrieve.GetParameter(Account(Giro));
      // The giro account offers MT940 and PDF statements and retrieval of a specific statement,
      // and it requires receipts.
      Assert.Equal((true, true, true, true), (parameter.MT940Format, parameter.PdfFormat, parameter.SpecificStatementSupported, parameter.ReceiptRequired));
      // Year and number select the statement; the format requests MT940.
      ElectronicStatement statement = new ElectronicStatement { StatementYear = 2026, StatementNumber = 11, StatementFormat = ElectronicStatementFormat.FormatMT940 };

      Assert.True(retrieve.Retrieve(IntPtr.Zero, statement));

      // Retrieve fills in the receipt code that SendReceipt later returns.
      Assert.Equal((ElectronicStatementFormat.FormatMT940, "Q-2026-11"), (statement.StatementFormat, statement.ReceiptCode));
      // Closing 3467.90 = opening 1010 - 42.10 + 2500; the -800 booking belongs to a later
      // statement.
      Assert.Equal((1010m, 3467.90m, new DateTime(2026, 11, 30)), (statement.OpeningBalanceAmount, statement.ClosingBalanceAmount, statement.ClosingBalanceDate));
      Assert.Equal(new[] { -42.10m, 2500m }, List(statement.Statements).Select(s => s.Amount));
      Assert.True(retrieve.SendReceipt(IntPtr.Zero, statement));
      // A receipt code the bank never issued is refused with false, not with an exception.
      Assert.False(retrieve.SendReceipt(IntPtr.Zero, new ElectronicStatement { ReceiptCode = "Q-0000" }));

      RetrieveElectronicStatementsList list = Job<RetrieveElectronicStatementsList>(Giro);
      // Year and number 0 with no format ask for every statement.
      Assert.True(list.RetrieveByYearNumberRange(IntPtr.Zero, 0, 0, ElectronicStatementFormat.FormatNotSpecified));
      // Three statements are listed; one still has ReceiptCodeState 2, the value the card test
      // shows turning into 1 once its receipt is sent.
      Assert.Equal(new[] { 1, 1, 2 }, List(list.ElectronicStatements).Select(e => e.ReceiptCodeState));
    }

    [Fact]
    public void ElectronicStatementsAreRefusedForUnknownNumbersAndFormats()
    {
      Connect();
      RetrieveElectronicStatement retrieve = Job<RetrieveElectronicStatement>(Giro);

      Assert.False(retrieve.Retrieve(IntPtr.Zero, new ElectronicStatement { StatementYear = 2026, StatementNumber = 99, StatementFormat = ElectronicStatementFormat.FormatMT940 }));
      // An unknown number fails with false, and the error names it as number/year.
      Assert.Contains("99/2026", retrieve.ErrorMessage);
      Assert.False(retrieve.Retrieve(IntPtr.Zero, new ElectronicStatement { StatementYear = 2026, StatementNumber = 12, StatementFormat = ElectronicStatementFormat.FormatISO8583 }));
      // ISO8583 is not offered for this account; the bank's refusal code 9010 ends up in
      // ResultCode.
      Assert.Equal(9010, retrieve.ResultCode);
    }

    [Fact]
    public void PdfStatementCarriesItsReceiptCodeAsData()
    {
      Connect();
      RetrieveElectronicStatement retrieve = Job<RetrieveElectronicStatement>(CallMoney);
      Assert.Equal((true, false), (retrieve.GetParameter(Account(CallMoney)).PdfFormat, retrieve.GetParameter(Account(CallMoney)).MT940Format));
      // No format is set; Retrieve fills in PDF, the only format of this account.
      ElectronicStatement statement = new ElectronicStatement { StatementYear = 2026, StatementNumber = 1 };

      Assert.True(retrieve.Retrieve(IntPtr.Zero, statement));

      // The PDF statement spans a quarter, from its first to its last day.
      Assert.Equal((ElectronicStatementFormat.FormatPDF, new DateTime(2026, 1, 1), new DateTime(2026, 3, 31)), (statement.StatementFormat, statement.OpeningBalanceDate, statement.ClosingBalanceDate));
      Assert.StartsWith("%PDF-1.4", System.Text.Encoding.ASCII.GetString(statement.PdfData));
      // Here the receipt code arrives as raw bytes in ReceiptCodeData, readable as UTF-8.
      Assert.Equal("T-2026-1", System.Text.Encoding.UTF8.GetString(statement.ReceiptCodeData));
      Assert.True(retrieve.SendReceipt(IntPtr.Zero, statement));

      // Without a number the bank delivers the statements not yet received: none left.
      RetrieveElectronicStatementsList list = Job<RetrieveElectronicStatementsList>(CallMoney);
      // After the receipt nothing is pending, so Retrieve returns false and the list stays empty.
      Assert.False(list.Retrieve(IntPtr.Zero, ElectronicStatementFormat.FormatPDF));
      Assert.Equal(0, list.ElectronicStatements.Count);
    }

    [Fact]
    public void StatementListsOnlyHoldTheStatementsAfterTheGivenOne()
    {
      // The bank lists statement 11 without its year.
      bank.ChangeBank("<Statement Year=\"2026\" Number=\"11\"", "<Statement Number=\"11\"");
      Connect();
      RetrieveElectronicStatementsList list = Job<RetrieveElectronicStatementsList>(Giro);

      // Asks for the statements after statement 10 of the year; statement 11 has no year attribute
      // and still counts as following.
      Assert.True(list.RetrieveByYearNumberRange(IntPtr.Zero, 2026, 10, ElectronicStatementFormat.FormatNotSpecified));
      Assert.Equal(new[] { 11, 12 }, List(list.ElectronicStatements).Select(e => e.StatementNumber));
      // Creation date and creation type come from the listed entry for statement 11.
      Assert.Equal((new DateTime(2026, 12, 1), "Online"), (list.ElectronicStatements.GetItem(0).CreationDate, list.ElectronicStatements.GetItem(0).CreationArt));

      // Direct retrieval (HKEKA) delivers the statements not yet received, each in its own format.
      list = Job<RetrieveElectronicStatementsList>(Giro);
      Assert.True(list.Retrieve(IntPtr.Zero, ElectronicStatementFormat.FormatNotSpecified));
      // Each entry keeps the format the bank delivers it in.
      Assert.Equal(new[] { ElectronicStatementFormat.FormatMT940, ElectronicStatementFormat.FormatPDF }, List(list.ElectronicStatements).Select(e => e.StatementFormat));
    }

    [Fact]
    public void CreditCardStatementsAreListedAfterADateAndRetrievedById()
    {
      // The card also offers HKKAU, and its October statement comes without a receipt code.
      bank.ChangeBank("Jobs=\"DKKKS;", "Jobs=\"HKKAU;DKKKS;");
      // With its receipt code removed, the October statement has none, which the last assertion
      // checks.
      bank.ChangeBank(" ReceiptCode=\"KK-2026-10\"", "");
      Connect();
      RetrieveElectronicStatementsList list = Job<RetrieveElectronicStatementsList>(Card);

      // Only statements created after the given day are listed, so the October one is left out.
      Assert.True(list.RetrieveByDateRange(IntPtr.Zero, new DateTime(2026, 10, 31)));

      ElectronicStatement listed = Assert.Single(List(list.ElectronicStatements));
      // Id is the key for a later retrieval; ReceiptCodeState is 2 while the receipt is
      // outstanding.
      Assert.Equal(("2026-11", new DateTime(2026, 11, 30), -165.50m, 2), (listed.Id, listed.CreationDate, listed.ClosingBalanceAmount, listed.ReceiptCodeState));
      RetrieveElectronicStatement retrieve = Job<RetrieveElectronicStatement>(Card);
      // Only Id is set, and it alone selects the statement.
      ElectronicStatement statement = new ElectronicStatement { Id = listed.Id };
      Assert.True(retrieve.Retrieve(IntPtr.Zero, statement));
      Assert.Equal((ElectronicStatementFormat.FormatPDF, new DateTime(2026, 11, 1), "KK-2026-11"), (statement.StatementFormat, statement.OpeningBalanceDate, statement.ReceiptCode));
      Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(statement.PdfData));
      Assert.True(retrieve.SendReceipt(IntPtr.Zero, statement));
      Assert.True(list.RetrieveByDateRange(IntPtr.Zero, new DateTime(2026, 10, 31)));
      // Relisting after the receipt shows state 1.
      Assert.Equal(1, list.ElectronicStatements.GetItem(0).ReceiptCodeState);
      ElectronicStatement withoutCode = new ElectronicStatement { Id = "2026-10" };
      // The October statement is still retrieved by Id, but HasReceiptCode reports none.
      Assert.True(retrieve.Retrieve(IntPtr.Zero, withoutCode));
      Assert.False(withoutCode.HasReceiptCode());
    }
  }
}
