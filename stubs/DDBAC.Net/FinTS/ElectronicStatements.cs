// Stand-in for the DDBAC banking component, which is not available here:
// the electronic statement jobs (statement lists, MT940/PDF statements, credit card statements, receipts)
// and the simulated bank's answers to them from the account's Statement elements.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace DDBAC.Net.FinTS
{
  /// <summary>The account's Statement elements: Year, Number (account statements) or Id (credit card statements),
  /// Start, End (period), Format (1 = MT940, 3 = PDF, when the job names none), ReceiptCode, Received.</summary>
  internal static class Documents
  {
    internal static DateTime Start(XElement s) { return SimBank.Date(s, "Start"); }
    internal static DateTime End(XElement s) { return SimBank.Date(s, "End"); }
    internal static bool Received(XElement s) { return (bool?)s.Attribute("Received") ?? false; }
    internal static BACPeriod Period(XElement s) { return new BACPeriod { Start_Date = Start(s), End_Date = End(s) }; }
    internal static decimal Closing(XElement account, XElement s) { return Bookings.Balance(account, End(s).AddDays(1)); }

    internal static List<XElement> All(XElement account)
    {
      return account.Elements("Statement").OrderBy(s => (int?)s.Attribute("Year")).ThenBy(s => (int?)s.Attribute("Number")).ThenBy(End).ToList();
    }

    /// <summary>The statement with the year and number asked for; without them the statements not yet received.</summary>
    internal static List<XElement> Asked(XElement segment, XElement account, int? year, int? number)
    {
      if (year.GetValueOrDefault() == 0)
        return All(account).Where(s => !Received(s)).ToList();
      if ((bool?)segment.Attribute("AcctStatementNo_Allowed") != true)
        throw new BankRefusal(9010, "Der Abruf eines bestimmten Kontoauszugs ist nicht zulässig.");
      XElement statement = All(account).FirstOrDefault(s => (int?)s.Attribute("Year") == year && (int?)s.Attribute("Number") == number);
      if (statement == null)
        throw new BankRefusal(9010, "Der Kontoauszug " + number + "/" + year + " ist nicht vorhanden.");
      return new List<XElement> { statement };
    }

    /// <summary>The statement as a one-page PDF: period, balances and the booked bookings.</summary>
    internal static byte[] Pdf(BACAccount acc, XElement account, XElement s)
    {
      // The PDF is drawn up here as one plain Helvetica page from the simulated account's
      // bookings. With the real library, the statement is the document the bank delivers.
      string currency = Bookings.Currency(account);
      List<string> lines = new List<string>
      {
        "Kontoauszug " + ((string)s.Attribute("Id") ?? (string)s.Attribute("Number") + "/" + (string)s.Attribute("Year")),
        acc.AcctName + " " + acc.IBAN,
        "Zeitraum " + Start(s).ToString("dd.MM.yyyy") + " - " + End(s).ToString("dd.MM.yyyy"),
        "Anfangssaldo " + Money(Bookings.Balance(account, Start(s))) + " " + currency
      };
      foreach (XElement b in Bookings.Of(account, true).Where(b => SimBank.Date(b, "Date") >= Start(s) && SimBank.Date(b, "Date") <= End(s)))
        lines.Add(SimBank.Date(b, "Date").ToString("dd.MM.") + " " + (string)b.Attribute("Name") + " " + (string)b.Attribute("Purpose") + " " + Money(SimBank.Decimal(b, "Amount")));
      lines.Add("Endsaldo " + Money(Closing(account, s)) + " " + currency);
      string text = "BT /F1 11 Tf 14 TL 50 800 Td" + string.Concat(lines.Select(l => " (" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '")) + " ET";
      string[] objects =
      {
        "<< /Type /Catalog /Pages 2 0 R >>",
        "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
        "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
        "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream"
      };
      StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
      List<int> offsets = new List<int>();
      for (int i = 0; i < objects.Length; i++)
      {
        offsets.Add(pdf.Length);
        pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
      }
      int xref = pdf.Length;
      pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
      foreach (int offset in offsets)
        pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
      pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
      return Encoding.Latin1.GetBytes(pdf.ToString());
    }

    static string Money(decimal amount)
    {
      return amount.ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ',');
    }
  }

  public class AcctStatementList : BACJob<AcctStatementList.Response>
  {
    public AcctStatementList(BACAccount account) : base(account)
    {
    }

    internal override string Code { get { return "HKKAU"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      // The response segment's data element groups are values separated by ';': the library reads the second value.
      foreach (XElement s in Documents.All(account))
        Responses.Add(new Response
        {
          Year = (int?)s.Attribute("Year"),
          AcctStatementNo = (int?)s.Attribute("Number"),
          RequestPossible = true,
          Date = Documents.End(s).AddDays(1),
          ResponseSegment = new BACSegment(new XElement("Job", new XAttribute("Code", "HIKAU"),
            new XAttribute("Quittierung", (string)s.Attribute("ReceiptCode") + ";" + (Documents.Received(s) ? 1 : 2)), new XAttribute("Erstellart", ";Online")))
        });
    }

    public class Response
    {
      public int? Year { get; internal set; }
      public int? AcctStatementNo { get; internal set; }
      public bool? RequestPossible { get; internal set; }
      public DateTime? Date { get; internal set; }
      public DateTime? Time { get; internal set; }
      public BACSegment ResponseSegment { get; internal set; }
    }
  }

  public class DKKAU : BACJob<DKKAU.Response>
  {
    public DKKAU(BACAccount account) : base(account)
    {
    }

    public string Kreditkartennummer { get; set; }

    internal override string Code { get { return "DKKAU"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      Responses.Add(new Response
      {
        Abrechnungsinformation = Documents.All(account).Select(s => new Response.__Abrechnungsinformation
        {
          Abrechnungsdatum = Documents.End(s).ToString("yyyyMMdd"),
          Abrechnungskennzeichen = (string)s.Attribute("Id"),
          AbrechnungBereitsAbgerufen = Documents.Received(s),
          AbrechnungsbetragWert = Math.Abs(Documents.Closing(account, s)),
          AbrechnungsbetragSollHabenKennzeichen = Documents.Closing(account, s) < 0 ? "D" : "C"
        }).ToList()
      });
    }

    public class Response
    {
      public IEnumerable<__Abrechnungsinformation> Abrechnungsinformation { get; internal set; }

      public class __Abrechnungsinformation
      {
        public string Abrechnungsdatum { get; internal set; }
        public string Abrechnungskennzeichen { get; internal set; }
        public string AbrechnungsbetragSollHabenKennzeichen { get; internal set; }
        public bool? AbrechnungBereitsAbgerufen { get; internal set; }
        public decimal? AbrechnungsbetragWert { get; internal set; }
      }
    }
  }

  public class AcctStatement : BACJob<AcctStatement.Response>
  {
    public AcctStatement(BACAccount account) : base(account)
    {
    }

    public int? AcctStatement_Format { get; set; }
    public int? AcctStatementNo { get; set; }
    public int? Year { get; set; }

    internal override string Code { get { return "HKEKA"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      XElement segment = bank.FindJob(Parameter.HBCICode);
      IEnumerable<string> formats = new Parameter(new BACSegment(segment)).AcctStatement_Param.Supported_StatementFormats;
      foreach (XElement s in Documents.Asked(segment, account, Year, AcctStatementNo))
      {
        int format = AcctStatement_Format.GetValueOrDefault() != 0 ? AcctStatement_Format.Value : (int?)s.Attribute("Format") ?? 1;
        if (!formats.Contains(format.ToString()))
          throw new BankRefusal(9010, "Das Kontoauszugsformat " + format + " wird nicht unterstützt.");
        byte[] data = format == 1 ? Encoding.Latin1.GetBytes(Bookings.Mt940(ExecutingAccount, account, Documents.Start(s), Documents.End(s), (string)s.Attribute("Number")))
          : Documents.Pdf(ExecutingAccount, account, s);
        Responses.Add(new Response
        {
          BookedTrans = Convert.ToHexString(data),
          AcctStatement_Format = format,
          ReceiptCode = (string)s.Attribute("ReceiptCode"),
          Statement_Period = Documents.Period(s),
          AcctStatementNo = (int?)s.Attribute("Number"),
          Year = (int?)s.Attribute("Year")
        });
      }
      if (Responses.Count == 0)
        Answer(3010, "Es liegen keine neuen Kontoauszüge vor.");
    }

    public class Parameter
    {
      public const string HBCICode = "HIEKAS";

      public Parameter(BACSegment segment)
      {
        AcctStatement_Param = new Data
        {
          AcctStatementNo_Allowed = segment.Bool("AcctStatementNo_Allowed"),
          ReceiptRequired = segment.Bool("ReceiptRequired"),
          Supported_StatementFormats = (segment.Str("Supported_StatementFormats") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
        };
      }

      public Data AcctStatement_Param { get; private set; }

      public class Data
      {
        public bool? AcctStatementNo_Allowed { get; internal set; }
        public bool? ReceiptRequired { get; internal set; }
        public IEnumerable<string> Supported_StatementFormats { get; internal set; }
      }
    }

    public class Response
    {
      public string BookedTrans { get; internal set; }
      public int? AcctStatement_Format { get; internal set; }
      public string AdvertisingCopy { get; internal set; }
      public string Info_AcctClosing { get; internal set; }
      public string Info_ClientCond { get; internal set; }
      public string ReceiptCode { get; internal set; }
      public BACPeriod Statement_Period { get; internal set; }
      public int? AcctStatementNo { get; internal set; }
      public int? Year { get; internal set; }
    }
  }

  public class AcctStatementPDF : BACJob<AcctStatementPDF.Response>
  {
    public AcctStatementPDF(BACAccount account) : base(account)
    {
    }

    public int? AcctStatementNo { get; set; }
    public int? Year { get; set; }

    internal override string Code { get { return "HKEKP"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      foreach (XElement s in Documents.Asked(bank.FindJob(Parameter.HBCICode), account, Year, AcctStatementNo))
        Responses.Add(new Response
        {
          Berichtszeitraum = Documents.Period(s),
          AcctStatementNo = (int?)s.Attribute("Number"),
          Year = (int?)s.Attribute("Year"),
          BookedTrans = new BACDataObject(Documents.Pdf(ExecutingAccount, account, s)),
          ReceiptCode = s.Attribute("ReceiptCode") == null ? null : new BACDataObject(Encoding.UTF8.GetBytes((string)s.Attribute("ReceiptCode")))
        });
      if (Responses.Count == 0)
        Answer(3010, "Es liegen keine neuen Kontoauszüge vor.");
    }

    public class Parameter
    {
      public const string HBCICode = "HIEKPS";

      public Parameter(BACSegment segment)
      {
        AcctStatementPDF_Param = new Data { AcctStatementNo_Allowed = segment.Bool("AcctStatementNo_Allowed"), ReceiptRequired = segment.Bool("ReceiptRequired") };
      }

      public Data AcctStatementPDF_Param { get; private set; }

      public class Data
      {
        public bool? AcctStatementNo_Allowed { get; internal set; }
        public bool? ReceiptRequired { get; internal set; }
      }
    }

    public class Response
    {
      public BACPeriod Berichtszeitraum { get; internal set; }
      public int? AcctStatementNo { get; internal set; }
      public int? Year { get; internal set; }
      public BACDataObject BookedTrans { get; internal set; }
      public BACDataObject ReceiptCode { get; internal set; }
    }
  }

  public class DKKKA : BACJob<DKKKA.Response>
  {
    public DKKKA(BACAccount account) : base(account)
    {
    }

    public string Kreditkartennummer { get; set; }
    public string Abrechnungskennzeichen { get; set; }

    internal override string Code { get { return "DKKKA"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      XElement s = Documents.All(account).FirstOrDefault(x => string.IsNullOrEmpty(Abrechnungskennzeichen) ? !Documents.Received(x) : (string)x.Attribute("Id") == Abrechnungskennzeichen);
      if (s == null)
        throw new BankRefusal(9010, "Die Kreditkartenabrechnung " + Abrechnungskennzeichen + " ist nicht vorhanden.");
      string currency = Bookings.Currency(account);
      Responses.Add(new Response
      {
        Anfangssaldo = Bookings.Saldo(Bookings.Balance(account, Documents.Start(s)), currency, Documents.Start(s), "yyyy-MM-dd"),
        Abrechnungssaldo = Bookings.Saldo(Documents.Closing(account, s), currency, Documents.End(s), "yyyy-MM-dd"),
        Kreditkartenabrechnung = Convert.ToHexString(Documents.Pdf(ExecutingAccount, account, s)),
        Quittungscode = (string)s.Attribute("ReceiptCode")
      });
    }

    public class Parameter
    {
      public const string HBCICode = "DIKKAS";

      public Parameter(BACSegment segment)
      {
        Param = new Data { QuittierungBenoetigt = segment.Bool("QuittierungBenoetigt") };
      }

      public Data Param { get; private set; }

      public class Data
      {
        public bool? QuittierungBenoetigt { get; internal set; }
      }
    }

    public class Response
    {
      public BACSaldo Anfangssaldo { get; internal set; }
      public BACSaldo Abrechnungssaldo { get; internal set; }
      public string Kreditkartenabrechnung { get; internal set; }
      public string Quittungscode { get; internal set; }
    }
  }

  public class Receipt : BACTransactionBase
  {
    public Receipt(BACAccount account) : base(account)
    {
    }

    public string ReferencingOrder { get; set; }
    public byte[] ReferencingOrderBin { get; set; }

    internal override string Code { get { return "HKQTG"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      string code = ReferencingOrder ?? (ReferencingOrderBin == null ? null : Encoding.UTF8.GetString(ReferencingOrderBin));
      XElement s = Documents.All(account).FirstOrDefault(x => !string.IsNullOrEmpty(code) && (string)x.Attribute("ReceiptCode") == code);
      if (s == null)
        throw new BankRefusal(9010, "Der Quittungscode " + code + " ist unbekannt.");
      // Only the simulated statement is marked as received here. The real receipt job sends the
      // receipt code to the bank.
      s.SetAttributeValue("Received", "true");
    }
  }
}
