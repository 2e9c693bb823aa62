// Stand-in for the DDBAC banking component, which is not available here:
// the payment jobs (SEPA transfers, instant transfers and their status, transfers between own accounts,
// prepaid top-up) and what the simulated bank does with them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DDBAC.Net.FinTS
{
  /// <summary>What the simulated bank does with payments: checks, bookings, order ids.</summary>
  internal static class PaymentBank
  {
    /// <summary>Refuses a SEPA message that breaks the SEPA rules, names another ordering account or has a pain format the bank does not offer (HISPAS).</summary>
    internal static void Check(SimBank bank, XElement account, BACSepaMessage message)
    {
      string problem = message.Problem();
      if (problem == null && message.FromAccount.IBAN != (string)account.Attribute("Iban"))
        problem = "Das Auftraggeberkonto " + message.FromAccount.IBAN + " ist nicht das ausführende Konto.";
      XElement formats = bank.FindJob("HISPAS");
      if (problem == null && formats != null && !((string)formats.Attribute("Descriptors") ?? message.Descriptor).Split(';').Contains(message.Descriptor))
        problem = "Das SEPA-Format " + message.Descriptor + " wird nicht unterstützt.";
      if (problem != null)
        throw new BankRefusal(9010, problem);
    }

    /// <summary>Refuses a debit the booked balance and the credit line do not cover.</summary>
    internal static void Cover(XElement account, decimal amount)
    {
      decimal available = Bookings.Balance(account, DateTime.MaxValue) + SimBank.Decimal(account, "CreditLine");
      if (amount > available)
        throw new BankRefusal(9170, "Die Kontodeckung reicht nicht aus (verfügbar " + Money(available) + " EUR).");
    }

    /// <summary>Refuses an execution date outside the lead time (days from today).</summary>
    internal static void LeadTime(DateTime date, int? min, int? max)
    {
      int days = (date.Date - DateTime.Today).Days;
      if (days < (min ?? 0) || (max.HasValue && days > max.Value))
        throw new BankRefusal(9220, "Das Ausführungsdatum " + date.ToString("dd.MM.yyyy") + " liegt außerhalb der Vorlaufzeit von " + (min ?? 0) + " bis " + max + " Tagen.");
    }

    internal static BACSegment Segment(SimBank bank, string bpdCode)
    {
      return new BACSegment(bank.FindJob(bpdCode) ?? new XElement("Job"));
    }

    internal static string Money(decimal amount)
    {
      return amount.ToString("0.00", CultureInfo.InvariantCulture);
    }

    /// <summary>Adds a booking to an account; a booking dated after today is not yet booked.</summary>
    internal static XElement Book(XElement account, DateTime date, decimal amount, string name, string iban, string purpose, string code, string text)
    {
      XElement booking = new XElement("Booking", new XAttribute("Date", date.ToString("yyyy-MM-dd")), new XAttribute("ValueDate", date.ToString("yyyy-MM-dd")),
        new XAttribute("Amount", Money(amount)), new XAttribute("Code", code), new XAttribute("Text", text), new XAttribute("Booked", date.Date <= DateTime.Today ? "true" : "false"));
      booking.SetAttributeValue("Name", name);
      booking.SetAttributeValue("Iban", iban);
      booking.SetAttributeValue("Purpose", purpose);
      account.Add(booking);
      return booking;
    }

    /// <summary>Books the orders of a transfer today: one debit per order, or one of the total for a batch booking; an own account of the user gets the credit.</summary>
    internal static XElement Debit(XElement user, XElement account, BACSepaMessage message, bool batch, string text)
    {
      Cover(account, message.Total);
      if (batch && message.Orders.Count > 1)
        return Book(account, DateTime.Today, -message.Total, null, null, "SEPA-Sammelüberweisung mit " + message.Orders.Count + " Aufträgen", "191", text);
      XElement booking = null;
      foreach (BACSepaOrder order in message.Orders)
      {
        booking = Book(account, DateTime.Today, -order.Amount, order.Name, order.ToAccount.IBAN, order.Purpose, "116", text);
        booking.SetAttributeValue("Bic", order.ToAccount.BIC);
        booking.SetAttributeValue("EndToEndId", order.EndToEndId);
        XElement payee = SimBank.FindAccount(user, null, order.ToAccount.IBAN);
        if (payee != null && payee != account)
          Book(payee, DateTime.Today, order.Amount, (string)account.Attribute("Owner"), (string)account.Attribute("Iban"), order.Purpose, "166", text);
      }
      return booking;
    }

    /// <summary>A new order id, unique in the bank.</summary>
    internal static string NewOrderId(SimBank bank, string prefix)
    {
      int n = 1;
      while (bank.Root.Descendants().Any(e => (string)e.Attribute("OrderId") == prefix + n))
        n++;
      return prefix + n;
    }

    /// <summary>The account's order (ScheduledOrder, StandingOrder) with that id; refuses an unknown id.</summary>
    internal static XElement FindOrder(XElement account, string name, string orderId)
    {
      XElement order = account.Elements(name).FirstOrDefault(o => (string)o.Attribute("OrderId") == orderId);
      if (order == null)
        throw new BankRefusal(9330, "Der Auftrag " + orderId + " ist nicht bekannt.");
      return order;
    }
  }
}

namespace DDBAC.Net.FinTS.SEPA
{
  public class SEPASingRemitt : BACTransactionBase
  {
    public SEPASingRemitt(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    internal override string Code { get { return "HKCCS"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      // This stub checks and books the transfer at once in its XML accounts, and credits the payee
      // when the payee is another account of the same user. With DDBAC, the job is sent to the
      // bank, which does the checks and the booking.
      PaymentBank.Check(bank, account, SEPAPainMessage);
      PaymentBank.Debit(user, account, SEPAPainMessage, false, "SEPA-Überweisung");
    }
  }

  public class SEPASingRemittPayeeAcct : BACTransactionBase
  {
    public SEPASingRemittPayeeAcct(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    internal override string Code { get { return "HKCUM"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      PaymentBank.Check(bank, account, SEPAPainMessage);
      if (SEPAPainMessage.Orders.Any(o => SimBank.FindAccount(user, null, o.ToAccount.IBAN) == null))
        throw new BankRefusal(9010, "Eine Umbuchung ist nur auf ein eigenes Konto möglich.");
      PaymentBank.Debit(user, account, SEPAPainMessage, false, "Umbuchung");
    }
  }

  public class SEPAMultRemitt : BACTransactionBase
  {
    public SEPAMultRemitt(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public bool SingleBooking_Desired { internal get; set; }
    public BACAmount TotalsField { get; } = new BACAmount();
    internal override string Code { get { return "HKCCM"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      PaymentBank.Check(bank, account, SEPAPainMessage);
      if (TotalsField.Value != SEPAPainMessage.Total)
        throw new BankRefusal(9010, "Das Summenfeld stimmt nicht mit der Summe der Aufträge (" + SEPAPainMessage.Total + " EUR) überein.");
      PaymentBank.Debit(user, account, SEPAPainMessage, !SingleBooking_Desired, "SEPA-Sammelüberweisung");
    }
  }

  public class InstantSingRemitt : BACJob<InstantSingRemitt.Response>
  {
    public InstantSingRemitt(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public string SEPADescriptor { get { return SEPAPainMessage.Descriptor; } }
    internal override string Code { get { return "HKIPZ"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      PaymentBank.Check(bank, account, SEPAPainMessage);
      string orderId = PaymentBank.NewOrderId(bank, "IP");
      PaymentBank.Debit(user, account, SEPAPainMessage, false, "Echtzeit-Überweisung").SetAttributeValue("OrderId", orderId);
      Responses.Add(new Response { OrderID = orderId });
      Answer(10, "Die Echtzeit-Überweisung wurde entgegengenommen.");
    }

    public class Response
    {
      public string OrderID { get; internal set; }
    }
  }
}

namespace DDBAC.Net.FinTS
{
  public class InstantStatus : BACJob<InstantStatus.Response>
  {
    public InstantStatus(BACAccount account) : base(account)
    {
    }

    public string OrderID { internal get; set; }
    public BACList<BACSEPADescriptor> SEPAPainMsg_Supported { get; } = new BACList<BACSEPADescriptor>();
    internal override string Code { get { return "HKIPS"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      if (account.Elements("Booking").All(b => (string)b.Attribute("OrderId") != OrderID))
        throw new BankRefusal(9330, "Der Auftrag " + OrderID + " ist nicht bekannt.");
      // This stub always answers status 7 for any order id found among the account's bookings.
      // With DDBAC, the status is the one given in the bank's answer.
      Responses.Add(new Response { OrderStatus = "7" });
    }

    public class Response
    {
      public string OrderStatus { get; internal set; }
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HIIPSS";

      public Parameter(BACSegment segment)
      {
        FinDataFmt_Param = new BACInstantStatusParam { MinWaitTime = segment.Int("MinWaitTime") };
      }

      public BACInstantStatusParam FinDataFmt_Param { get; private set; }
    }
  }

  public class BACInstantStatusParam
  {
    public int? MinWaitTime { get; internal set; }
  }

  public class Reclassification : BACTransactionBase
  {
    public Reclassification(BACAccount account) : base(account)
    {
    }

    public string PayeeName_1 { internal get; set; }
    public string PayeeName_2 { internal get; set; }
    public string TextKey { internal get; set; }
    public string TextKeyExt { internal get; set; }
    public BACPayeeAcct PayeeAcct { get; } = new BACPayeeAcct();
    public BACList<BACPaymtPurpose> PaymtPurpose { get; } = new BACList<BACPaymtPurpose>();
    public BACAmount Amount { get; } = new BACAmount();
    internal override string Code { get { return "HKUMB"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      BACSingRemittParam param = new Parameter(PaymentBank.Segment(bank, Parameter.HBCICode)).SingRemitt_Param;
      string iban = (string)account.Attribute("Iban");
      XElement payee = PayeeAcct.BankCode == iban.Substring(4, 8) ? SimBank.FindAccount(user, PayeeAcct.AcctNo, null) : null;
      decimal amount = Amount.Value ?? 0m;
      if (payee == null || payee == account)
        throw new BankRefusal(9010, "Das Konto " + PayeeAcct.AcctNo + " (BLZ " + PayeeAcct.BankCode + ") ist kein anderes eigenes Konto.");
      if (amount <= 0 || (Amount.Currency ?? "EUR") != "EUR")
        throw new BankRefusal(9010, "Der Betrag muss größer als 0 EUR sein.");
      if (string.IsNullOrWhiteSpace(PayeeName_1))
        throw new BankRefusal(9010, "Der Name des Empfängers fehlt.");
      if (param.Supported_TextKeys.Any() && !param.Supported_TextKeys.Contains(TextKey))
        throw new BankRefusal(9010, "Der Textschlüssel " + TextKey + " ist nicht zugelassen.");
      if (PaymtPurpose.Count() > (param.MaxNo_PaymtPurposeLines ?? 99))
        throw new BankRefusal(9010, "Höchstens " + param.MaxNo_PaymtPurposeLines + " Verwendungszweckzeilen sind erlaubt.");
      string purpose = string.Join(" ", PaymtPurpose.Select(p => p.PaymtPurposeLine));
      PaymentBank.Cover(account, amount);
      PaymentBank.Book(account, DateTime.Today, -amount, PayeeName_1, (string)payee.Attribute("Iban"), purpose, "020", "Umbuchung");
      PaymentBank.Book(payee, DateTime.Today, amount, (string)account.Attribute("Owner"), iban, purpose, "020", "Umbuchung");
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HIUMBS";

      public Parameter(BACSegment segment)
      {
        SingRemitt_Param = new BACSingRemittParam
        {
          Supported_TextKeys = (segment.Str("Supported_TextKeys") ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries),
          MaxNo_PaymtPurposeLines = segment.Int("MaxNo_PaymtPurposeLines")
        };
      }

      public BACSingRemittParam SingRemitt_Param { get; private set; }
    }
  }

  public class BACPayeeAcct
  {
    public string AcctNo { internal get; set; }
    public string SubAcctCharacteristic { internal get; set; }
    public string BankCode { internal get; set; }
    public string CountryCode { internal get; set; }
  }

  public class BACPaymtPurpose
  {
    public string PaymtPurposeLine { internal get; set; }
  }

  public class BACSingRemittParam
  {
    public IEnumerable<string> Supported_TextKeys { get; internal set; }
    public int? MaxNo_PaymtPurposeLines { get; internal set; }
  }

  public class PrepaidLoad : BACTransactionBase
  {
    public PrepaidLoad(BACAccount account) : base(account)
    {
    }

    public string PhoneNumber { internal get; set; }
    public int Provider { internal get; set; }
    public BACAmount PrepaidAmount { get; } = new BACAmount();
    internal override string Code { get { return "HKPPD"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      Parameter.__PrepaidLoad_Param provider = new Parameter(PaymentBank.Segment(bank, Parameter.HBCICode)).PrepaidLoad_Param.FirstOrDefault(p => p.Provider == Provider);
      if (provider == null)
        throw new BankRefusal(9010, "Der Anbieter " + Provider + " wird nicht angeboten.");
      decimal amount = PrepaidAmount.Value ?? 0m;
      bool listed = (provider.AvailableAmounts ?? string.Empty).Split(';').Any(a => decimal.TryParse(a, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal offered) && offered == amount);
      bool inRange = provider.AmountSelectionAllowed == true && amount >= (provider.MinPrepaidAmount ?? 0) && amount <= (provider.MaxPrepaidAmount ?? 0);
      if (amount <= 0 || !(listed || inRange) || (PrepaidAmount.Currency ?? "EUR") != "EUR")
        throw new BankRefusal(9010, "Der Betrag " + amount + " EUR wird für " + provider.ProviderName + " nicht angeboten.");
      if (string.IsNullOrEmpty(PhoneNumber) || PhoneNumber.Length < 6 || !PhoneNumber.TrimStart('+').All(char.IsAsciiDigit))
        throw new BankRefusal(9010, "Die Rufnummer " + PhoneNumber + " ist ungültig.");
      PaymentBank.Cover(account, amount);
      PaymentBank.Book(account, DateTime.Today, -amount, provider.ProviderName, null, provider.CardName + " " + PhoneNumber, "116", "Prepaid-Aufladung");
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HIPPDS";

      public Parameter(BACSegment segment)
      {
        List<__PrepaidLoad_Param> providers = new List<__PrepaidLoad_Param>();
        foreach (XElement p in segment.Element.Elements("PrepaidLoad_Param"))
          providers.Add(new __PrepaidLoad_Param(new BACSegment(p)));
        PrepaidLoad_Param = providers;
      }

      public IEnumerable<__PrepaidLoad_Param> PrepaidLoad_Param { get; private set; }

      public class __PrepaidLoad_Param
      {
        internal __PrepaidLoad_Param(BACSegment p)
        {
          Provider = p.Int("Provider");
          ProviderName = p.Str("ProviderName");
          CardName = p.Str("CardName");
          AmountSelectionAllowed = p.Bool("AmountSelectionAllowed");
          MinPrepaidAmount = p.Int("MinPrepaidAmount");
          MaxPrepaidAmount = p.Int("MaxPrepaidAmount");
          AvailableAmounts = p.Str("AvailableAmounts");
        }

        public int? Provider { get; private set; }
        public string ProviderName { get; private set; }
        public string CardName { get; private set; }
        public bool? AmountSelectionAllowed { get; private set; }
        public int? MinPrepaidAmount { get; private set; }
        public int? MaxPrepaidAmount { get; private set; }
        public string AvailableAmounts { get; private set; }
      }
    }
  }
}
