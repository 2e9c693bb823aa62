// Stand-in for the DDBAC banking component, which is not available here:
// the account information jobs (balance, statements as MT940/MT942 and camt.052, credit card and
// building-savings bookings, portfolio, known payee accounts) and the simulated bank's answers to them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using DDBAC.Net.Swift;

namespace DDBAC.Net.FinTS
{
  /// <summary>The simulated bank's reading of an account's Booking elements (Booked="false": not yet booked).</summary>
  internal static class Bookings
  {
    internal static bool IsBooked(XElement b) { return (bool?)b.Attribute("Booked") ?? true; }
    internal static DateTime ValueDate(XElement b) { return b.Attribute("ValueDate") == null ? SimBank.Date(b, "Date") : SimBank.Date(b, "ValueDate"); }
    internal static string Currency(XElement account) { return (string)account.Attribute("Currency") ?? "EUR"; }
    internal static string Identification(BACAccount account) { return account.BankCode + "/" + account.AccountNumber; }
    internal static decimal Sum(IEnumerable<XElement> bookings) { return bookings.Sum(b => SimBank.Decimal(b, "Amount")); }

    /// <summary>The booked or the not yet booked bookings in date order.</summary>
    internal static List<XElement> Of(XElement account, bool booked)
    {
      return account.Elements("Booking").Where(b => IsBooked(b) == booked).OrderBy(b => SimBank.Date(b, "Date")).ToList();
    }

    /// <summary>Opening balance plus the booked bookings dated before a day.</summary>
    internal static decimal Balance(XElement account, DateTime before)
    {
      return SimBank.Decimal(account, "Balance") + Sum(Of(account, true).Where(b => SimBank.Date(b, "Date") < before));
    }

    /// <summary>The first day the bank delivers: the asked one, but not before its storage period (days).</summary>
    internal static DateTime From(DateTime? asked, int? days)
    {
      DateTime from = asked.HasValue ? asked.Value.Date : DateTime.MinValue;
      return days.HasValue && from < DateTime.Today.AddDays(-days.Value) ? DateTime.Today.AddDays(-days.Value) : from;
    }

    internal static BACBalance Bal(decimal value, string currency)
    {
      return new BACBalance { AmountValue = Math.Abs(value), DebitCreditFlag = value < 0 ? "D" : "C", AmountCurrency = currency, Date = DateTime.Today };
    }

    internal static BACSaldo Saldo(decimal value, string currency, DateTime date, string dateFormat)
    {
      return new BACSaldo { Wert = Math.Abs(value), SollHabenKennzeichen = value < 0 ? "D" : "C", Waehrung = currency, Datum = date.ToString(dateFormat, CultureInfo.InvariantCulture), DateTime = date };
    }

    /// <summary>MT940 of the booked bookings from one day to another (both included).</summary>
    internal static string Mt940(BACAccount acc, XElement account, DateTime from, DateTime to, string number)
    {
      List<XElement> booked = Of(account, true).Where(b => SimBank.Date(b, "Date") >= from && SimBank.Date(b, "Date") <= to).ToList();
      DateTime opening = from != DateTime.MinValue ? from : booked.Count > 0 ? SimBank.Date(booked[0], "Date") : DateTime.Today;
      return BACSwiftStatement.Write(Identification(acc), number, Currency(account), Balance(account, from), opening, booked);
    }
  }

  /// <summary>camt.052 account reports (namespace = the asked camt descriptor), as the bank hands them out.</summary>
  internal static class Camt
  {
    internal static byte[] Write(string descriptor, BACAccount acc, XElement account, List<XElement> bookings, BACSwiftStatement balances)
    {
      XNamespace z = descriptor;
      string currency = Bookings.Currency(account);
      List<XElement> all = account.Elements("Booking").ToList();
      XElement report = new XElement(z + "Rpt",
        new XElement(z + "Id", acc.AccountNumber + "-" + DateTime.Today.ToString("yyyyMMdd")),
        new XElement(z + "CreDtTm", DateTime.Now.ToString("s")),
        new XElement(z + "Acct", new XElement(z + "Id", new XElement(z + "IBAN", acc.IBAN)), new XElement(z + "Ccy", currency)));
      if (balances != null)
      {
        report.Add(Balance(z, "PRCD", balances.OpeningBalanceAmount, currency, balances.OpeningBalanceDate));
        report.Add(Balance(z, "CLBD", balances.ClosingBalanceAmount, currency, balances.ClosingBalanceDate));
      }
      foreach (XElement b in bookings)
      {
        decimal amount = SimBank.Decimal(b, "Amount");
        string party = amount < 0 ? "Cdtr" : "Dbtr";
        string code = (string)b.Attribute("Code") ?? (amount < 0 ? "116" : "166");
        XElement tx = new XElement(z + "TxDtls",
          new XElement(z + "Refs", new XElement(z + "EndToEndId", (string)b.Attribute("EndToEndId") ?? "NOTPROVIDED"),
            b.Attribute("MandateId") == null ? null : new XElement(z + "MndtId", (string)b.Attribute("MandateId"))),
          new XElement(z + "BkTxCd", new XElement(z + "Prtry", new XElement(z + "Cd", "NMSC+" + code + (b.Attribute("PrimaNota") == null ? "" : "+" + (string)b.Attribute("PrimaNota"))), new XElement(z + "Issr", "DK"))),
          new XElement(z + "RltdPties",
            new XElement(z + party, new XElement(z + "Nm", (string)b.Attribute("Name")),
              b.Attribute("CreditorId") == null ? null : new XElement(z + "Id", new XElement(z + "PrvtId", new XElement(z + "Othr", new XElement(z + "Id", (string)b.Attribute("CreditorId")))))),
            b.Attribute("Iban") == null ? null : new XElement(z + (party + "Acct"), new XElement(z + "Id", new XElement(z + "IBAN", (string)b.Attribute("Iban"))))),
          b.Attribute("Bic") == null ? null : new XElement(z + "RltdAgts", new XElement(z + (party + "Agt"), new XElement(z + "FinInstnId", new XElement(z + "BIC", (string)b.Attribute("Bic"))))),
          new XElement(z + "RmtInf", new XElement(z + "Ustrd", (string)b.Attribute("Purpose") ?? "NOTPROVIDED")));
        report.Add(new XElement(z + "Ntry",
          new XElement(z + "Amt", new XAttribute("Ccy", currency), Math.Abs(amount).ToString("0.00", CultureInfo.InvariantCulture)),
          new XElement(z + "CdtDbtInd", amount < 0 ? "DBIT" : "CRDT"),
          new XElement(z + "Sts", Bookings.IsBooked(b) ? "BOOK" : "PDNG"),
          new XElement(z + "BookgDt", new XElement(z + "Dt", SimBank.Date(b, "Date").ToString("yyyy-MM-dd"))),
          new XElement(z + "ValDt", new XElement(z + "Dt", Bookings.ValueDate(b).ToString("yyyy-MM-dd"))),
          new XElement(z + "AcctSvcrRef", acc.AccountNumber + "-" + (all.IndexOf(b) + 1)),
          new XElement(z + "NtryDtls", tx),
          new XElement(z + "AddtlNtryInf", (string)b.Attribute("Text") ?? (amount < 0 ? "Überweisung" : "Gutschrift"))));
      }
      XDocument document = new XDocument(new XDeclaration("1.0", "UTF-8", null), new XElement(z + "Document", new XElement(z + "BkToCstmrAcctRpt",
        new XElement(z + "GrpHdr", new XElement(z + "MsgId", Guid.NewGuid().ToString("N")), new XElement(z + "CreDtTm", DateTime.Now.ToString("s"))), report)));
      using (MemoryStream stream = new MemoryStream())
      {
        using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
          document.Save(writer);
        return stream.ToArray();
      }
    }

    static XElement Balance(XNamespace z, string type, decimal amount, string currency, DateTime date)
    {
      return new XElement(z + "Bal", new XElement(z + "Tp", new XElement(z + "CdOrPrtry", new XElement(z + "Cd", type))),
        new XElement(z + "Amt", new XAttribute("Ccy", currency), Math.Abs(amount).ToString("0.00", CultureInfo.InvariantCulture)),
        new XElement(z + "CdtDbtInd", amount < 0 ? "DBIT" : "CRDT"), new XElement(z + "Dt", new XElement(z + "Dt", date.ToString("yyyy-MM-dd"))));
    }
  }

  public class AcctBal : BACJob<AcctBal.Response>
  {
    public AcctBal(BACAccount account) : base(account)
    {
    }

    public bool All_Acct { get; set; }

    internal override string Code { get { return "HKSAL"; } }

    /// <summary>
    /// Answers from the simulated bank's account element instead of sending HKSAL to a bank as
    /// DDBAC does. All_Acct is never read, so only the executing account is answered, and Overdraft
    /// and AlreadyDrawnOn_Amt are always empty amounts whatever the account holds.
    /// </summary>
    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      string currency = Bookings.Currency(account);
      decimal balance = Bookings.Balance(account, DateTime.MaxValue);
      decimal? creditLine = account.Attribute("CreditLine") == null ? (decimal?)null : SimBank.Decimal(account, "CreditLine");
      Responses.Add(new Response
      {
        Current_ValutaBal = Bookings.Bal(balance, currency),
        IncludingPendingTrans_Bal = Bookings.Bal(balance + Bookings.Sum(Bookings.Of(account, false)), currency),
        Overdraft = new BACAmount(),
        AlreadyDrawnOn_Amt = new BACAmount(),
        OverdraftLim = new BACAmount { Value = creditLine, Currency = currency },
        AvailableFunds = new BACAmount { Value = balance + (creditLine ?? 0m), Currency = currency }
      });
    }

    public class Parameter
    {
      public const string HBCICode = "HISALS";
    }

    public class Response
    {
      public BACBalance Current_ValutaBal { get; internal set; }
      public BACBalance IncludingPendingTrans_Bal { get; internal set; }
      public BACAmount Overdraft { get; internal set; }
      public BACAmount AvailableFunds { get; internal set; }
      public BACAmount AlreadyDrawnOn_Amt { get; internal set; }
      public BACAmount OverdraftLim { get; internal set; }
    }
  }

  public class DKKKS : BACJob<DKKKS.Response>
  {
    public DKKKS(BACAccount account) : base(account)
    {
    }

    public string Kreditkartennummer { get; set; }

    internal override string Code { get { return "DKKKS"; } }

    /// <summary>
    /// Kreditkartennummer is never read here, so the balance and open authorisations always come
    /// from the executing account's own bookings, whereas DDBAC passes the card number on to the
    /// bank with the job.
    /// </summary>
    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      string currency = Bookings.Currency(account);
      Responses.Add(new Response
      {
        Aktuellersaldo = Bookings.Saldo(Bookings.Balance(account, DateTime.MaxValue), currency, DateTime.Today, "yyyyMMdd"),
        OffeneAutorisierungen = Bookings.Saldo(Bookings.Sum(Bookings.Of(account, false)), currency, DateTime.Today, "yyyyMMdd")
      });
    }

    public class Parameter
    {
      public const string HBCICode = "DIKKSS";
    }

    public class Response
    {
      public BACSaldo Aktuellersaldo { get; internal set; }
      public BACSaldo OffeneAutorisierungen { get; internal set; }
    }
  }

  public class AcctMvmtsSpecifiedPeriod : BACJob<AcctMvmtsSpecifiedPeriod.Response>
  {
    public AcctMvmtsSpecifiedPeriod(BACAccount account) : base(account)
    {
    }

    public bool All_Acct { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }

    internal override string Code { get { return "HKKAZ"; } }

    /// <summary>
    /// All_Acct is never read in this stub, so only the executing account's bookings come back,
    /// unlike DDBAC, where the flag asks the bank for the statements of all accounts.
    /// </summary>
    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      DateTime from = Bookings.From(StartDate, (int?)bank.FindJob(Parameter.HBCICode).Attribute("AcctMvmtData_Cutoff"));
      List<XElement> pending = Bookings.Of(account, false);
      Responses.Add(new Response
      {
        BookedTrans = BACSwiftStatement.Parse(Bookings.Mt940(ExecutingAccount, account, from, EndDate ?? DateTime.MaxValue, "1")),
        NonbookedTrans = pending.Count == 0 ? null
          : BACSwiftInterimTransactionReport.Parse(BACSwiftInterimTransactionReport.Write(Bookings.Identification(ExecutingAccount), Bookings.Currency(account), pending))
      });
    }

    public class Parameter
    {
      public const string HBCICode = "HIKAZS";

      public Parameter(BACSegment segment)
      {
        AcctMvmtsSpecifiedPeriod_Param = new Data { AcctMvmtData_Cutoff = segment.Int("AcctMvmtData_Cutoff") };
      }

      public Data AcctMvmtsSpecifiedPeriod_Param { get; private set; }

      public class Data
      {
        public int? AcctMvmtData_Cutoff { get; internal set; }
      }
    }

    public class Response
    {
      public BACSwiftStatement BookedTrans { get; internal set; }
      public BACSwiftInterimTransactionReport NonbookedTrans { get; internal set; }
    }
  }

  public class AcctMvmtsSpecifiedPeriodCamt : BACJob<AcctMvmtsSpecifiedPeriodCamt.Response>
  {
    public AcctMvmtsSpecifiedPeriodCamt(BACAccount account) : base(account)
    {
      CamtDescriptors = new BACList<Descriptor>();
    }

    public BACList<Descriptor> CamtDescriptors { get; private set; }
    public bool All_Acct { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }

    internal override string Code { get { return "HKCAZ"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      XElement segment = bank.FindJob(Parameter.HBCICode);
      string[] supported = new Parameter(new BACSegment(segment)).AcctMvmtsSpecifiedPeriodCamt.Supported_Camt_DataFormats;
      string descriptor = CamtDescriptors.Select(d => d.CamtDescriptor).FirstOrDefault() ?? supported.FirstOrDefault();
      if (!supported.Contains(descriptor))
        throw new BankRefusal(9010, "Das camt-Format " + descriptor + " wird nicht unterstützt.");
      DateTime from = Bookings.From(StartDate, (int?)segment.Attribute("AcctMvmtData_Cutoff"));
      DateTime to = EndDate ?? DateTime.MaxValue;
      List<XElement> booked = Bookings.Of(account, true).Where(b => SimBank.Date(b, "Date") >= from && SimBank.Date(b, "Date") <= to).ToList();
      List<XElement> pending = Bookings.Of(account, false);
      BACSwiftStatement statement = BACSwiftStatement.Parse(Bookings.Mt940(ExecutingAccount, account, from, to, "1"));
      Responses.Add(new Response
      {
        BookedTrans = statement,
        BookedTrans_Camts = new[] { new Response.__BookedTrans_Camts { BookedTrans_Camt = new BACDataObject(Camt.Write(descriptor, ExecutingAccount, account, booked, statement)) } },
        NonbookedTrans_Camt = pending.Count == 0 ? null : new BACDataObject(Camt.Write(descriptor, ExecutingAccount, account, pending, null))
      });
    }

    public class Descriptor
    {
      public string CamtDescriptor { get; set; }
    }

    public class Parameter
    {
      public const string HBCICode = "HICAZS";

      public Parameter(BACSegment segment)
      {
        AcctMvmtsSpecifiedPeriodCamt = new Data
        {
          AcctMvmtData_Cutoff = segment.Int("AcctMvmtData_Cutoff"),
          Supported_Camt_DataFormats = (segment.Str("Supported_Camt_DataFormats") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
        };
      }

      public Data AcctMvmtsSpecifiedPeriodCamt { get; private set; }

      public class Data
      {
        public int? AcctMvmtData_Cutoff { get; internal set; }
        public string[] Supported_Camt_DataFormats { get; internal set; }
      }
    }

    public class Response
    {
      public BACSwiftStatement BookedTrans { get; internal set; }
      public IEnumerable<__BookedTrans_Camts> BookedTrans_Camts { get; internal set; }
      public BACDataObject NonbookedTrans_Camt { get; internal set; }

      public class __BookedTrans_Camts
      {
        public BACDataObject BookedTrans_Camt { get; internal set; }
      }
    }
  }

  public class DKKKU : BACJob<DKKKU.Response>
  {
    public DKKKU(BACAccount account) : base(account)
    {
    }

    public string Kreditkartennummer { get; set; }
    public DateTime? DatumVon { get; set; }

    internal override string Code { get { return "DKKKU"; } }

    /// <summary>
    /// Kreditkartennummer is ignored and VorsAbrechnungsdatum is never set, so the answer always
    /// depends on the executing account alone, while DDBAC sends the card number to the bank with
    /// the job.
    /// </summary>
    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      string currency = Bookings.Currency(account);
      DateTime from = Bookings.From(DatumVon, (int?)bank.FindJob(Parameter.HBCICode).Attribute("Speicherzeitraum"));
      Responses.Add(new Response
      {
        Aktuellersaldo = Bookings.Saldo(Bookings.Balance(account, DateTime.MaxValue), currency, DateTime.Today, "yyyyMMdd"),
        UmsatzKreditkartenkonto = account.Elements("Booking").Where(b => !Bookings.IsBooked(b) || SimBank.Date(b, "Date") >= from)
          .OrderBy(b => SimBank.Date(b, "Date")).Select(b => new Response.__UmsatzKreditkartenkonto
          {
            Buchungsdatum = SimBank.Date(b, "Date").ToString("yyyyMMdd"),
            Belegdatum = SimBank.Date(b, "Date").ToString("yyyyMMdd"),
            Wertstellungsdatum = Bookings.ValueDate(b).ToString("yyyyMMdd"),
            BuchungsbetragWert = Math.Abs(SimBank.Decimal(b, "Amount")),
            BuchungsbetragSollHabenKennzeichen = SimBank.Decimal(b, "Amount") < 0 ? "D" : "C",
            OriginalbetragWert = b.Attribute("OriginalAmount") == null ? (decimal?)null : Math.Abs(SimBank.Decimal(b, "OriginalAmount")),
            OriginalbetragWaehrung = (string)b.Attribute("OriginalCurrency") ?? currency,
            TransaktionGrundtextEins = (string)b.Attribute("Name"),
            TransaktionGrundtextZwei = (string)b.Attribute("Purpose"),
            Umsatzabgerechnet = Bookings.IsBooked(b)
          }).ToArray()
      });
    }

    public class Parameter
    {
      public const string HBCICode = "DIKKUS";

      public Parameter(BACSegment segment)
      {
        Param = new Data { ZeitraumMoeglich = segment.Bool("ZeitraumMoeglich"), Speicherzeitraum = segment.Int("Speicherzeitraum") };
      }

      public Data Param { get; private set; }

      public class Data
      {
        public bool? ZeitraumMoeglich { get; internal set; }
        public int? Speicherzeitraum { get; internal set; }
      }
    }

    public class Response
    {
      public BACSaldo Aktuellersaldo { get; internal set; }
      public string VorsAbrechnungsdatum { get; internal set; }
      public __UmsatzKreditkartenkonto[] UmsatzKreditkartenkonto { get; internal set; }

      public class __UmsatzKreditkartenkonto
      {
        public string Wertstellungsdatum { get; internal set; }
        public string Buchungsdatum { get; internal set; }
        public string Belegdatum { get; internal set; }
        public string Abrechnungskennzeichen { get; internal set; }
        public string BuchungsbetragSollHabenKennzeichen { get; internal set; }
        public string OriginalbetragWaehrung { get; internal set; }
        public string TransaktionGrundtextEins { get; internal set; }
        public string TransaktionGrundtextZwei { get; internal set; }
        public string TransaktionGrundtextDrei { get; internal set; }
        public string TransaktionGrundtextVier { get; internal set; }
        public string TransaktionZusatzEins { get; internal set; }
        public string UmsatzVon { get; internal set; }
        public bool? Umsatzabgerechnet { get; internal set; }
        public decimal? BuchungsbetragWert { get; internal set; }
        public decimal? OriginalbetragWert { get; internal set; }
        public decimal? Umrechnungskurs { get; internal set; }
      }
    }
  }

  public class DKBUM : BACJob<DKBUM.Response>
  {
    public DKBUM(BACAccount account) : base(account)
    {
    }

    public string Vertragsnummer { get; set; }
    public string Bausparkontoart { get; set; }

    internal override string Code { get { return "DKBUM"; } }

    /// <summary>
    /// Vertragsnummer is never read; only Bausparkontoart and the account's Type attribute decide
    /// whether bookings come back, while DDBAC sends the contract number to the bank with the job.
    /// </summary>
    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      string currency = Bookings.Currency(account);
      int type = (int?)account.Attribute("Type") ?? 0;
      if (Bausparkontoart != (type >= 71 && type <= 73 ? type - 70 : 1).ToString())
      {
        Responses.Add(new Response { Anfangssaldo = new BACSaldo { Waehrung = currency }, Schlusssaldo = new BACSaldo { Waehrung = currency }, UmsatzBausparkonto = new Response.__UmsatzBausparkonto[0] });
        return;
      }
      List<XElement> booked = Bookings.Of(account, true);
      DateTime first = booked.Count > 0 ? SimBank.Date(booked[0], "Date") : DateTime.Today;
      booked.Reverse();
      Responses.Add(new Response
      {
        Anfangssaldo = Bookings.Saldo(SimBank.Decimal(account, "Balance"), currency, first, "yyyyMMdd"),
        Schlusssaldo = Bookings.Saldo(Bookings.Balance(account, DateTime.MaxValue), currency, DateTime.Today, "yyyyMMdd"),
        UmsatzBausparkonto = booked.Select(b => new Response.__UmsatzBausparkonto
        {
          Buchungsdatum = SimBank.Date(b, "Date").ToString("yyyyMMdd"),
          Wertstellungsdatum = Bookings.ValueDate(b).ToString("yyyyMMdd"),
          BetragDerBuchung = Math.Abs(SimBank.Decimal(b, "Amount")),
          SollHabenKennzeichen = SimBank.Decimal(b, "Amount") < 0 ? "D" : "C",
          Buchungstext = (string)b.Attribute("Purpose") ?? (string)b.Attribute("Text")
        }).ToArray()
      });
    }

    public class Parameter
    {
      public const string HBCICode = "DIBUMS";
    }

    public class Response
    {
      public BACSaldo Anfangssaldo { get; internal set; }
      public BACSaldo Schlusssaldo { get; internal set; }
      public __UmsatzBausparkonto[] UmsatzBausparkonto { get; internal set; }

      public class __UmsatzBausparkonto
      {
        public string Buchungsdatum { get; internal set; }
        public string Wertstellungsdatum { get; internal set; }
        public string SollHabenKennzeichen { get; internal set; }
        public string Buchungstext { get; internal set; }
        public decimal? BetragDerBuchung { get; internal set; }
      }
    }
  }

  public class PortfList : BACJob<PortfList.Response>
  {
    public PortfList(BACAccount account) : base(account)
    {
    }

    internal override string Code { get { return "HKWPD"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      Responses.Add(new Response
      {
        PortfSecurities_List = BACSwiftStatementOfHoldings.Create((string)account.Attribute("Number"), Bookings.Currency(account), DateTime.Today, account.Elements("Holding"))
      });
    }

    public class Response
    {
      public BACSwiftStatementOfHoldings PortfSecurities_List { get; internal set; }
    }
  }
}

namespace DDBAC.Net.FinTS.SEPA
{
  public class ExistentPayeeAcct : BACJob<ExistentPayeeAcct.Response>
  {
    public ExistentPayeeAcct(BACAccount account) : base(account)
    {
    }

    internal override string Code { get { return "HKCUB"; } }

    /// <summary>
    /// Lists the simulated account's Payee elements instead of asking the bank through HKCUB as
    /// DDBAC does.
    /// </summary>
    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      Responses.Add(new Response
      {
        AcctEntries = account.Elements("Payee").Select(p => new Response.__AcctEntries
        {
          IBAN = (string)p.Attribute("Iban"),
          BIC = (string)p.Attribute("Bic"),
          AcctName = (string)p.Attribute("Name"),
          PayeeName_1 = new string(((string)p.Attribute("Owner") ?? string.Empty).Take(27).ToArray()),
          PayeeName_2 = new string(((string)p.Attribute("Owner") ?? string.Empty).Skip(27).ToArray())
        }).ToList()
      });
    }

    public class Response
    {
      public IEnumerable<__AcctEntries> AcctEntries { get; internal set; }

      public class __AcctEntries
      {
        public string IBAN { get; internal set; }
        public string AcctName { get; internal set; }
        public string PayeeName_1 { get; internal set; }
        public string PayeeName_2 { get; internal set; }
        public string BIC { get; internal set; }
      }
    }
  }
}
