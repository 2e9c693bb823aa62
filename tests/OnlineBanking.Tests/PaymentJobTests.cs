/*
 * Sends the library's payment jobs to a simulated bank and checks each order's acceptance, the
 * result codes and the balances afterwards. The jobs covered are single, own-account, instant and
 * batch transfers, transfers by account and bank code, scheduled and standing orders, direct
 * debits and prepaid top-ups. The constructor connects once per test and finds the giro and
 * savings accounts by IBAN. Job binds a new job to that connection, defaulting to giro, and
 * Balance runs a balance job to observe what a payment changed. When a test rewrites the bank
 * after connecting, it reconnects or builds a new contact so the change is read.
 */
using Lannetra.Components.OnlineBanking;

namespace OnlineBanking.Tests
{
  /// <summary>Payment jobs against the simulated bank in Data/pay.bank.xml (giro 1234567890 with 1000 EUR and a 500 EUR credit line, savings 2345678901 with 5000 EUR).</summary>
  public sealed class PaymentJobTests : IDisposable
  {
    /// <summary>
    /// The two own accounts followed by two foreign IBANs used as payees.
    /// </summary>
    const string Giro = "DE45120300001234567890", Savings = "DE79120300002345678901", Ing = "DE12500105170648489890", Postbank = "DE77100100100123456789";
    /// <summary>
    /// A fresh bank per test instance, so every test starts from 1000 on giro and 5000 on savings.
    /// </summary>
    readonly TestBank bank = new TestBank("pay.bank.xml");
    readonly Connection connection;
    readonly Account giro, savings;

    public PaymentJobTests()
    {
      Contact contact = bank.NewContact();
      connection = bank.Connect(contact);
      // Accounts are found by IBAN alone here, while the info tests search by account number.
      giro = contact.Accounts.FindAccount(Giro);
      savings = contact.Accounts.FindAccount(Savings);
    }

    public void Dispose()
    {
      connection.Disconnect();
      bank.Dispose();
    }

    T Job<T>(Account account = null) where T : ExecuteOrder, new()
    {
      T job = new T();
      // A null account selects giro, so most tests pass none.
      job.SetContext(connection, account ?? giro);
      return job;
    }

    decimal Balance(Account account)
    {
      RetrieveBalance balance = Job<RetrieveBalance>(account);
      // ResultMessages serves as the failure text, so a refused balance query shows the bank's
      // reason.
      Assert.True(balance.Retrieve(IntPtr.Zero), balance.ResultMessages);
      return balance.BalanceAmount;
    }

    SendRemittance Remittance(TransactionType type, Account account = null, params Order[] orders)
    {
      SendRemittance remittance = Job<SendRemittance>(account);
      remittance.PaymentType = type;
      // Orders keep the order they are passed in; GetOrder(i) in the tests relies on that index.
      foreach (Order order in orders)
        remittance.Orders.Add(order);
      return remittance;
    }

    static Order Pay(string name, string iban, decimal amount)
    {
      // The purpose text includes the amount, so each order's purpose differs.
      return new Order { Name = name, Iban = iban, Amount = amount, Purpose = "Rechnung " + amount };
    }

    [Fact]
    public void SinglePaymentsAreBookedOneByOne()
    {
      SendRemittance remittance = Remittance(TransactionType.SinglePayment, null, Pay("Erika Muster", Ing, 12.50m), Pay("Hans Meier", Postbank, 7.50m));

      Assert.True(remittance.Send(IntPtr.Zero), remittance.ResultMessages);
      // The bank answers the single payments with code 20.
      Assert.Equal(20, remittance.ResultCode);
      Assert.True(remittance.Orders.GetOrder(0).Accepted && remittance.Orders.GetOrder(1).Accepted);
      // 1000 - 12.50 - 7.50 = 980.
      Assert.Equal(980m, Balance(giro));
    }

    [Fact]
    public void AccountTransferPaymentsGoToOwnAccountsOnly()
    {
      SendRemittance transfer = Remittance(TransactionType.AccountTransferPayment, null, Pay("Max Mustermann", Savings, 300m));
      Assert.True(transfer.Send(IntPtr.Zero), transfer.ResultMessages);
      // 300 moves from giro to savings: 1000 - 300 = 700 and 5000 + 300 = 5300.
      Assert.Equal((700m, 5300m), (Balance(giro), Balance(savings)));

      SendRemittance foreign = Remittance(TransactionType.AccountTransferPayment, null, Pay("Erika Muster", Ing, 1m));
      // A payee IBAN that is not an own account is refused by the bank with 9010, not by a local
      // check.
      Assert.False(foreign.Send(IntPtr.Zero));
      Assert.Equal(9010, foreign.ResultCode);
      Assert.Contains("eigenes Konto", foreign.ErrorMessage);
    }

    [Fact]
    public void InstantPaymentIsQueriedUntilExecuted()
    {
      SendRemittance instant = Remittance(TransactionType.InstantPayment, null, Pay("Erika Muster", Ing, 99m));

      Assert.True(instant.Send(IntPtr.Zero), instant.ResultMessages);
      Assert.True(instant.Orders.GetOrder(0).Accepted);
      Assert.Contains("0010 Die Echtzeit-Überweisung wurde entgegengenommen.", instant.ResultMessages);
      // Send also queries the payment's status, and the status answer is part of ResultMessages.
      Assert.Contains("Status: 7 Auftrag ausgeführt", instant.ResultMessages);
      // 1000 - 99 = 901.
      Assert.Equal(901m, Balance(giro));

      // The bank no longer answers the status query: the payment is not confirmed.
      bank.ChangeBank("HKIPZ;HKIPS;", "HKIPZ;");
      // Reconnecting reloads the changed bank, which now lacks the status query job.
      connection.Connect(connection.Contact, "12345", IntPtr.Zero);
      SendRemittance unconfirmed = Remittance(TransactionType.InstantPayment, null, Pay("Erika Muster", Ing, 1m));
      // Without a status answer the payment is not confirmed: Send returns false and the order
      // stays not accepted.
      Assert.False(unconfirmed.Send(IntPtr.Zero));
      Assert.False(unconfirmed.Orders.GetOrder(0).Accepted);
    }

    [Fact]
    public void MultiplePaymentIsOneBatchOrder()
    {
      SendRemittance batch = Remittance(TransactionType.MultiplePayment, null, Pay("Erika Muster", Ing, 100m), Pay("Hans Meier", Postbank, 50.25m));
      // Descriptor picks the SEPA pain version of the batch.
      batch.Descriptor = "urn:iso:std:iso:20022:tech:xsd:pain.001.001.09";

      Assert.True(batch.Send(IntPtr.Zero), batch.ResultMessages);
      Assert.True(batch.Orders.GetOrder(1).Accepted);
      // The batch debits 100 + 50.25 together: 1000 - 150.25 = 849.75.
      Assert.Equal(849.75m, Balance(giro));

      SendRemittance oldFormat = Remittance(TransactionType.MultiplePayment, null, Pay("Erika Muster", Ing, 1m));
      oldFormat.Descriptor = "urn:iso:std:iso:20022:tech:xsd:pain.001.001.03";
      // The older pain.001.001.03 version is refused by the bank with 9010.
      Assert.False(oldFormat.Send(IntPtr.Zero));
      Assert.Contains("9010 Das SEPA-Format", oldFormat.ErrorMessage);
    }

    [Fact]
    public void RemittancesAreCheckedBeforeAndByTheBank()
    {
      // A remittance without orders throws before anything is sent.
      Assert.Throws<Exception>(() => Remittance(TransactionType.SinglePayment).Send(IntPtr.Zero));
      // Savings lacks HKIPZ, so an instant payment from it throws and names the job.
      Exception unsupported = Assert.Throws<Exception>(() => Remittance(TransactionType.InstantPayment, savings, Pay("Erika Muster", Ing, 1m)).Send(IntPtr.Zero));
      Assert.Contains("HKIPZ", unsupported.Message);
      // The IBAN is checked locally and throws; it differs from the valid payee IBAN only in its
      // check digits.
      Exception wrongIban = Assert.Throws<Exception>(() => Remittance(TransactionType.SinglePayment, null, Pay("Erika Muster", "DE13500105170648489890", 1m)).Send(IntPtr.Zero));
      Assert.Contains("IBAN DE13500105170648489890 ist ungültig", wrongIban.Message);
      // A zero amount also throws.
      Assert.Throws<Exception>(() => Remittance(TransactionType.SinglePayment, null, Pay("Erika Muster", Ing, 0m)).Send(IntPtr.Zero));

      // Giro has 1000 plus a 500 credit line: the first 1000 fits, but the second would reach
      // -1000, past the -500 limit.
      SendRemittance uncovered = Remittance(TransactionType.SinglePayment, null, Pay("Erika Muster", Ing, 1000m), Pay("Hans Meier", Postbank, 1000m));
      Assert.False(uncovered.Send(IntPtr.Zero));
      // The bank refuses the second order with 9170, while the first stays accepted.
      Assert.Equal(9170, uncovered.ResultCode);
      Assert.Contains("Kontodeckung", uncovered.ErrorMessage);
      Assert.Equal((true, false), (uncovered.Orders.GetOrder(0).Accepted, uncovered.Orders.GetOrder(1).Accepted));
      // Only the first payment is booked: 1000 - 1000 = 0.
      Assert.Equal(0m, Balance(giro));
    }

    [Fact]
    public void TransferRemittanceMovesMoneyBetweenOwnAccounts()
    {
      SendTransferRemittance transfer = Job<SendTransferRemittance>();
      Assert.True(transfer.IsSupported(giro));
      TransferOrderParameter parameter = transfer.GetParameter(giro);
      // Text keys 51 and 53 are allowed, separated by ';', with at most two purpose lines.
      Assert.Equal(("51;53", 2), (parameter.TextKeys, parameter.MaxPurposeLines));
      // AddOrder creates the order inside the job, so it is sent without being added again; the
      // same order is changed and resent below.
      TransferOrder order = transfer.AddOrder();
      (order.Name, order.AccountNumber, order.BankCode, order.Amount, order.Purpose, order.TextKey) = ("Max Mustermann", "2345678901", "12030000", 250m, "Sparen", "51");

      Assert.True(transfer.Send(IntPtr.Zero), transfer.ResultMessages);
      Assert.True(order.Accepted);
      // 250 moves: giro 1000 - 250 = 750, savings 5000 + 250 = 5250.
      Assert.Equal((750m, 5250m), (Balance(giro), Balance(savings)));

      order.AccountNumber = "0648489890";
      order.BankCode = "50010517";
      Assert.False(transfer.Send(IntPtr.Zero));
      // A foreign account and bank code are refused: only the other own account may receive this
      // transfer.
      Assert.Contains("kein anderes eigenes Konto", transfer.ErrorMessage);
      (order.AccountNumber, order.BankCode, order.TextKey) = ("2345678901", "12030000", "99");
      // Back to the own account but with text key 99, which the parameters do not list; the bank
      // names the key.
      Assert.False(transfer.Send(IntPtr.Zero));
      Assert.Contains("Textschlüssel 99", transfer.ErrorMessage);
    }

    ScheduledOrder[] RetrieveScheduled()
    {
      RetrieveScheduledOrders retrieve = Job<RetrieveScheduledOrders>();
      Assert.True(retrieve.Retrieve(IntPtr.Zero), retrieve.ResultMessages);
      // The orders are copied out by index so a test can change them and send them back.
      return Enumerable.Range(0, retrieve.ScheduledOrders.Count).Select(retrieve.ScheduledOrders.GetOrder).ToArray();
    }

    bool SendScheduled(params ScheduledOrder[] orders)
    {
      SendScheduledOrders send = Job<SendScheduledOrders>();
      foreach (ScheduledOrder order in orders)
        send.ScheduledOrders.Add(order);
      bool sent = send.Send(IntPtr.Zero);
      // Any failed send must carry a bank error code of 9000 or more.
      Assert.True(sent || send.ResultCode >= 9000);
      return sent;
    }

    static ScheduledOrder Scheduled(decimal amount, int days)
    {
      // A new order to the first foreign IBAN, due the given number of days from today; State New
      // marks it for submission.
      return new ScheduledOrder { Name = "Erika Muster", Iban = Ing, Amount = amount, Purpose = "Geschenk", ExecutionDate = DateTime.Today.AddDays(days), State = OrderState.New };
    }

    [Fact]
    public void ScheduledOrdersAreSubmittedModifiedAndDeleted()
    {
      ScheduledOrderParameter parameter = Job<SendScheduledOrders>().GetParameter(giro);
      // Execution may lie 1 to 90 days ahead.
      Assert.Equal((1, 90), (parameter.MinimumLeadTime, parameter.MaximumLeadTime));
      ScheduledOrder first = Scheduled(20m, 5), second = Scheduled(30m, 10);

      Assert.True(SendScheduled(first, second));
      // The bank assigns ids on submission and writes them back into the sent orders.
      Assert.Equal(("CS1", "CS2"), (first.OrderId, second.OrderId));
      ScheduledOrder[] orders = RetrieveScheduled();
      // CS7 already exists in the bank file and is listed first.
      Assert.Equal(new[] { "CS7", "CS1", "CS2" }, orders.Select(o => o.OrderId));
      Assert.Equal((DateTime.Today.AddDays(10), "Erika Muster", Ing, 30m), (orders[2].ExecutionDate, orders[2].Name, orders[2].Iban, orders[2].Amount));

      orders[2].Amount = 35m;
      orders[2].State = OrderState.Modified;
      orders[0].State = OrderState.Deleted;
      // One send both modifies CS2 and deletes CS7, as each order's State decides.
      Assert.True(SendScheduled(orders[2], orders[0]));
      // A modified order keeps its id.
      Assert.Equal("CS2", orders[2].OrderId);
      Assert.Equal(new[] { ("CS1", 20m), ("CS2", 35m) }, RetrieveScheduled().Select(o => (o.OrderId, o.Amount)));
      // Scheduled orders lie in the future, so the balance stays 1000.
      Assert.Equal(1000m, Balance(giro));
    }

    [Fact]
    public void ScheduledOrdersNeedLeadTimeAndKnownOrderIds()
    {
      SendScheduledOrders tooSoon = Job<SendScheduledOrders>();
      tooSoon.ScheduledOrders.Add(Scheduled(20m, 0));
      Assert.False(tooSoon.Send(IntPtr.Zero));
      // Zero days ahead is below the minimum lead time of 1 and is refused with 9220.
      Assert.Equal(9220, tooSoon.ResultCode);
      Assert.Contains("Vorlaufzeit von 1 bis 90 Tagen", tooSoon.ErrorMessage);
      // 91 days exceeds the maximum of 90.
      Assert.False(SendScheduled(Scheduled(20m, 91)));

      ScheduledOrder unknown = Scheduled(20m, 5);
      (unknown.OrderId, unknown.State) = ("CS99", OrderState.Modified);
      SendScheduledOrders modify = Job<SendScheduledOrders>();
      modify.ScheduledOrders.Add(unknown);
      Assert.False(modify.Send(IntPtr.Zero));
      // Modifying an id the bank does not know fails with 9330 and leaves the order not accepted.
      Assert.Equal(9330, modify.ResultCode);
      Assert.False(unknown.Accepted);
      unknown.State = OrderState.Deleted;
      // Deleting the unknown id fails as well.
      Assert.False(SendScheduled(unknown));
      // Only the pre-existing CS7 remains; none of the refused orders were added.
      Assert.Single(RetrieveScheduled());
    }

    StandingOrder[] RetrieveStanding()
    {
      RetrieveStandingOrders retrieve = Job<RetrieveStandingOrders>();
      Assert.True(retrieve.Retrieve(IntPtr.Zero), retrieve.ResultMessages);
      return Enumerable.Range(0, retrieve.StandingOrders.Count).Select(retrieve.StandingOrders.GetOrder).ToArray();
    }

    SendStandingOrders SendStanding(params StandingOrder[] orders)
    {
      SendStandingOrders send = Job<SendStandingOrders>();
      foreach (StandingOrder order in orders)
        send.StandingOrders.Add(order);
      send.Send(IntPtr.Zero);
      return send;
    }

    static StandingOrder Standing(decimal amount, int day)
    {
      // First execution on the given day of next month; days up to 28 exist in every month, so the
      // days used here always form a valid date.
      DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, day).AddMonths(1);
      // Every third month ('M', 3), with the first date passed as a yyyy-MM-dd string.
      return new StandingOrder { Name = "Sportverein", Iban = Ing, Amount = amount, Purpose = "Beitrag", FirstExecutionDate = first.ToString("yyyy-MM-dd"), TimeUnit = "M", PeriodLen = 3, ExecutionDay = day, State = OrderState.New };
    }

    [Fact]
    public void StandingOrdersAreSetUpModifiedAndCancelled()
    {
      SendStandingOrders parameters = Job<SendStandingOrders>();
      // true asks for the parameters of a new order, false for those of a modification.
      StandingOrderParameter setup = parameters.GetParameter(giro, true), modify = parameters.GetParameter(giro, false);
      // Days 15 and 28 and the period of 3 used below appear as two-digit values in the day and
      // period lists.
      Assert.Equal(("011528", 1, 360, "01030612", true), (setup.MonthDaysAvailable, setup.MinimumLeadTime, setup.MaximumLeadTime, setup.MonthPeriodsAvailable, setup.PayeeAcctModifiable));
      // A modification may change the amount but not the first date or the payee account.
      Assert.Equal((true, false, false), (modify.AmountModifiable, modify.FirstScheduledDateModifiable, modify.PayeeAcctModifiable));
      StandingOrder first = Standing(15m, 15), second = Standing(25m, 28);

      // The bank answers 10 and accepts both orders.
      Assert.True(SendStanding(first, second).ResultCode == 10 && second.Accepted);
      Assert.Equal(("DA1", "DA2"), (first.OrderId, second.OrderId));
      StandingOrder[] orders = RetrieveStanding();
      // DA7 already exists in the bank file.
      Assert.Equal(new[] { "DA7", "DA1", "DA2" }, orders.Select(o => o.OrderId));
      Assert.Equal((second.FirstExecutionDate, "M", 3, 28, "Sportverein", 25m), (orders[2].FirstExecutionDate, orders[2].TimeUnit, orders[2].PeriodLen, orders[2].ExecutionDay, orders[2].Name, orders[2].Amount));

      orders[0].Amount = 800m;
      orders[0].State = OrderState.Modified;
      orders[1].State = OrderState.Deleted;
      // A code below 9000 means success: DA7 now has 800 and DA1 is gone.
      Assert.True(SendStanding(orders[0], orders[1]).ResultCode < 9000);
      Assert.Equal(new[] { ("DA7", 800m), ("DA2", 25m) }, RetrieveStanding().Select(o => (o.OrderId, o.Amount)));

      // Parameters the bank leaves out count as zero and not modifiable.
      bank.ChangeBank(" Min_LeadTime=\"1\" Max_LeadTime=\"360\"", "");
      // Together with the removed lead times, this removes the payee flag from the bank's
      // parameters.
      bank.ChangeBank(" PayeeAcct_Modifiable=\"false\"", "");
      // The parameters are read through a new contact so the changed bank is used.
      Account plain = bank.NewContact().Accounts.FindAccount(Giro);
      (setup, modify) = (parameters.GetParameter(plain, true), parameters.GetParameter(plain, false));
      Assert.Equal((0, 0, 0, false), (setup.MinimumLeadTime, modify.MinimumLeadTime, modify.MaximumLeadTime, modify.PayeeAcctModifiable));
    }

    [Fact]
    public void StandingOrdersFollowTheBanksRules()
    {
      StandingOrder wrongDay = Standing(15m, 10);
      // Day 10 is not among the allowed execution days.
      Assert.Contains("Ausführungstag", SendStanding(wrongDay).ErrorMessage);
      StandingOrder tooLate = Standing(15m, 15);
      tooLate.FirstExecutionDate = DateTime.Today.AddYears(2).ToString("yyyy-MM-15");
      // Two years ahead is past the maximum lead time of 360 days: 9220.
      Assert.Equal(9220, SendStanding(tooLate).ResultCode);

      // The pre-existing DA7 with its 750.
      StandingOrder rent = RetrieveStanding()[0];
      (rent.Iban, rent.State) = (Ing, OrderState.Modified);
      SendStandingOrders payeeChange = SendStanding(rent);
      // The payee account may not be modified, so changing the IBAN is refused with 9010.
      Assert.Equal(9010, payeeChange.ResultCode);
      Assert.Contains("Iban", payeeChange.ErrorMessage);
      (rent.Iban, rent.OrderId, rent.State) = (Postbank, "DA99", OrderState.Deleted);
      // Unknown id DA99 cannot be deleted: 9330.
      Assert.Equal(9330, SendStanding(rent).ResultCode);
      Assert.False(rent.Accepted);
      // None of the refused changes reached the bank: one order, still at 750.
      Assert.Equal(750m, RetrieveStanding().Single().Amount);
    }

    SendDirectDebits DirectDebits(DirectDebitMode mode, string type, int days)
    {
      SendDirectDebits debits = Job<SendDirectDebits>();
      (debits.DirectDebitMode, debits.DirectDebitType, debits.ExecutionDate) = (mode, type, DateTime.Today.AddDays(days));
      // Two debits of 30 and 40 with the same creditor id and mandates signed long before the
      // execution date.
      debits.DirectDebitOrders.Add(new DirectDebitOrder { Name = "Kunde A", Iban = Ing, Amount = 30m, Purpose = "Rechnung 1", MandateId = "M-1", MandateDate = new DateTime(2024, 1, 1), CreditorId = "DE98ZZZ09999999999" });
      debits.DirectDebitOrders.Add(new DirectDebitOrder { Name = "Kunde B", Iban = Postbank, Amount = 40m, Purpose = "Rechnung 2", MandateId = "M-2", MandateDate = new DateTime(2024, 1, 1), CreditorId = "DE98ZZZ09999999999" });
      return debits;
    }

    [Fact]
    public void DirectDebitsAreSubmittedInEveryMode()
    {
      SendDirectDebits debits = Job<SendDirectDebits>();
      DirectDebitParameter single = debits.GetParameter(giro, DirectDebitMode.BaseSingleMode), multiple = debits.GetParameter(giro, DirectDebitMode.BaseMultipleMode);
      // In single mode, first or one-off debits need 2 to 30 days and final or recurring ones at
      // least 1; only the batch mode demands a totals field.
      Assert.Equal((2, 30, 1, false), (single.MinLeadTimeFrstOoff, single.MaxLeadTimeFrstOoff, single.MinLeadTimeFnalRcur, single.TotalsFieldRequired));
      Assert.True(multiple.TotalsFieldRequired);

      // Each value of DirectDebitMode is sent once, each time with the same two debits due three
      // days ahead.
      foreach (DirectDebitMode mode in Enum.GetValues<DirectDebitMode>())
      {
        Assert.True(debits.IsModeSupported(giro, mode));
        SendDirectDebits send = DirectDebits(mode, "RCUR", 3);
        Assert.True(send.Send(IntPtr.Zero), mode + ": " + send.ResultMessages);
        Assert.Equal(10, send.ResultCode);
        Assert.True(send.DirectDebitOrders.GetOrder(1).Accepted);
      }
      // The collections are not booked yet, so giro stays at 1000 and they appear as non-booked
      // bookings.
      Assert.Equal(1000m, Balance(giro));
      RetrieveStatements statements = Job<RetrieveStatements>();
      Assert.True(statements.Retrieve(IntPtr.Zero, false, DateTime.MinValue, DateTime.MinValue), statements.ResultMessages);
      Statement[] credits = Enumerable.Range(0, statements.NonBookedStatements.Count).Select(statements.NonBookedStatements.GetItem).ToArray();
      // The six credits are two summed batch credits of 70 (30 + 40) and two modes crediting 30
      // and 40 separately, all due three days ahead.
      Assert.Equal(new[] { 70m, 70m, 30m, 40m, 30m, 40m }, credits.Select(c => c.Amount));
      Assert.All(credits, c => Assert.Equal(DateTime.Today.AddDays(3), c.EntryDate));
    }

    [Fact]
    public void DirectDebitsNeedATypeAndTheLeadTime()
    {
      // An unknown type throws before sending.
      Assert.Contains("Unknown Direct Debit type", Assert.Throws<Exception>(() => DirectDebits(DirectDebitMode.BaseSingleMode, "XXXX", 3).Send(IntPtr.Zero)).Message);
      // FRST needs at least 2 days, so 1 day is before the earliest allowed date.
      Assert.Contains("erstmöglichen", Assert.Throws<Exception>(() => DirectDebits(DirectDebitMode.BaseSingleMode, "FRST", 1).Send(IntPtr.Zero)).Message);
      // 31 days for FNAL is past the latest allowed date.
      Assert.Contains("spätestmöglichen", Assert.Throws<Exception>(() => DirectDebits(DirectDebitMode.B2BMultipleMode, "FNAL", 31).Send(IntPtr.Zero)).Message);
    }

    [Fact]
    public void PrepaidTopUpTakesOfferedProvidersAndAmounts()
    {
      SendPrepaidMobile prepaid = Job<SendPrepaidMobile>();
      Assert.True(prepaid.SupportsPrepaid(giro));
      PrepaidProviders providers = prepaid.GetPrepaidProviders(giro);
      Assert.Equal(2, providers.Count);
      PrepaidProvider vodafone = providers[0], telekom = providers[1];
      // The first provider offers only the fixed amounts 15, 25 and 50.
      Assert.Equal((1, "Vodafone", "CallYa", false, "15;25;50"), (vodafone.Provider, vodafone.ProviderName, vodafone.CardName, vodafone.AmountSelectionAllowed, vodafone.AvailableAmounts));
      // The second lets the amount be chosen between 15 and 100.
      Assert.Equal((true, 15, 100), (telekom.AmountSelectionAllowed, telekom.MinPrepaidAmount, telekom.MaxPrepaidAmount));

      Assert.True(prepaid.Send(IntPtr.Zero, vodafone, "01701234567", 25m), prepaid.ResultMessages);
      // 42 lies within the second provider's range; each top-up uses a new job.
      Assert.True(Job<SendPrepaidMobile>().Send(IntPtr.Zero, telekom, "01511234567", 42m));
      SendPrepaidMobile notOffered = Job<SendPrepaidMobile>();
      // 20 is not one of the first provider's amounts, so the bank refuses it with 9010.
      Assert.False(notOffered.Send(IntPtr.Zero, vodafone, "01701234567", 20m));
      Assert.Contains("9010 Der Betrag 20 EUR wird für Vodafone nicht angeboten.", notOffered.ErrorMessage);
      // A phone number that short is refused too.
      Assert.False(Job<SendPrepaidMobile>().Send(IntPtr.Zero, telekom, "0151", 42m));
      // Only the two accepted top-ups are debited: 1000 - 25 - 42 = 933.
      Assert.Equal(933m, Balance(giro));
    }
  }
}
