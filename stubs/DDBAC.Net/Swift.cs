// Stand-in for the DDBAC banking component, which is not available here:
// Swift statements: MT940 (BACSwiftStatement) and MT942 (BACSwiftInterimTransactionReport) writing and parsing,
// and the statement of holdings (BACSwiftStatementOfHoldings) the simulated bank builds from its holdings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DDBAC.Net.Swift
{
  public class BACSwiftStatementLine
  {
    static readonly Regex tag = new Regex(@"^:(\d\d[A-Z]?):");
    static readonly Regex line61 = new Regex(@"^(\d{6})(\d{4})?(R?[CD])[A-Z]?(\d+,\d*)[A-Z](.{3})(.*)$");
    static readonly Regex sepaKey = new Regex(@"(EREF|KREF|MREF|CRED|DEBT|COAM|OAMT|SVWZ|ABWA|ABWE|PURP)\+");

    public decimal Amount { get; internal set; }
    public string CurrencyCode { get; internal set; } = "";
    public DateTime ValidityDate { get; internal set; }
    public DateTime EntryDate { get; internal set; }
    public string RecipientName1 { get; internal set; } = "";
    public string RecipientName2 { get; internal set; } = "";
    public string Name { get; internal set; } = "";
    public string Purpose { get; internal set; } = "";
    public string SepaPurpose { get; internal set; } = "";
    public List<string> PurposeLines { get; } = new List<string>();
    public bool ContainsSepa { get; internal set; }
    public int BusinessTransactionCode { get; internal set; }
    public string EndToEndID { get; internal set; } = "";
    public string MandateReference { get; internal set; } = "";
    public string CreditorID { get; internal set; } = "";
    public string DifferentRecipient { get; internal set; } = "";
    public string DifferentOriginator { get; internal set; } = "";
    public string PurposeCode { get; internal set; } = "";
    public string TransactionType { get; internal set; } = "";
    public string CustomerReference { get; internal set; } = "";
    public string InstitutionReference { get; internal set; } = "";
    public string BusinessTransactionText { get; internal set; } = "";
    public string PrimaNoteNumber { get; internal set; } = "";
    public string IBAN { get; internal set; } = "";
    public string AccountNumber { get; internal set; } = "";
    public string BIC { get; internal set; } = "";
    public string BankCode { get; internal set; } = "";
    public string TextKeySupplement { get; internal set; } = "";
    public string StatementNumber { get; internal set; } = "";

    /// <summary>Splits Swift text into (tag, content) pairs; continuation lines are joined with "\n"; "-" ends a message.</summary>
    internal static List<string[]> Fields(string text)
    {
      var fields = new List<string[]>();
      foreach (string line in text.Replace("\r", "").Split('\n'))
      {
        Match m = tag.Match(line);
        if (m.Success)
          fields.Add(new[] { m.Groups[1].Value, line.Substring(m.Length) });
        else if (line.Trim() == "-")
          fields.Add(new[] { "-", "" });
        else if (fields.Count > 0 && fields[fields.Count - 1][0] != "-" && line.Length > 0)
          fields[fields.Count - 1][1] += "\n" + line;
      }
      return fields;
    }

    /// <summary>Reads a :61: field (first line: dates, mark, amount, type, references).</summary>
    internal static BACSwiftStatementLine Parse(string field61, string currency, string statementNumber)
    {
      var l = new BACSwiftStatementLine { CurrencyCode = currency, StatementNumber = statementNumber };
      Match m = line61.Match(field61.Split('\n')[0]);
      if (!m.Success)
        return l;
      l.ValidityDate = DateTime.ParseExact(m.Groups[1].Value, "yyMMdd", CultureInfo.InvariantCulture);
      if (m.Groups[2].Success)
      {
        DateTime entry = new DateTime(l.ValidityDate.Year, int.Parse(m.Groups[2].Value.Substring(0, 2)), int.Parse(m.Groups[2].Value.Substring(2)));
        if ((entry - l.ValidityDate).TotalDays > 180)
          entry = entry.AddYears(-1);
        else if ((l.ValidityDate - entry).TotalDays > 180)
          entry = entry.AddYears(1);
        l.EntryDate = entry;
      }
      decimal amount = decimal.Parse(m.Groups[4].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
      l.Amount = m.Groups[3].Value == "D" || m.Groups[3].Value == "RC" ? -amount : amount;
      l.TransactionType = m.Groups[5].Value;
      string refs = m.Groups[6].Value;
      int sep = refs.IndexOf("//", StringComparison.Ordinal);
      l.CustomerReference = sep < 0 ? refs : refs.Substring(0, sep);
      l.InstitutionReference = sep < 0 ? "" : refs.Substring(sep + 2);
      return l;
    }

    /// <summary>Reads a :86: field: structured (GVC, separator, ?nn subfields, SEPA keywords) or free text.</summary>
    internal void ParseDetails(string field86)
    {
      string text = field86.Replace("\n", "");
      Match m = Regex.Match(text, @"^(\d{3})([^\d\w\s])");
      if (!m.Success)
      {
        PurposeLines.AddRange(field86.Split('\n'));
        Purpose = string.Join(" ", PurposeLines);
        SepaPurpose = Purpose;
        return;
      }
      BusinessTransactionCode = int.Parse(m.Groups[1].Value);
      foreach (string part in text.Substring(4).Split(m.Groups[2].Value[0]))
      {
        int code;
        if (part.Length < 2 || !int.TryParse(part.Substring(0, 2), out code))
          continue;
        string v = part.Substring(2);
        if (code == 0)
          BusinessTransactionText = v;
        else if (code == 10)
          PrimaNoteNumber = v;
        else if ((code >= 20 && code <= 29) || (code >= 60 && code <= 63))
          PurposeLines.Add(v);
        else if (code == 30 && v.All(char.IsDigit))
          BankCode = v;
        else if (code == 30)
          BIC = v;
        else if (code == 31 && v.Length > 1 && char.IsLetter(v[0]) && char.IsLetter(v[1]))
          IBAN = v;
        else if (code == 31)
          AccountNumber = v;
        else if (code == 32)
          RecipientName1 = v;
        else if (code == 33)
          RecipientName2 = v;
        else if (code == 34)
          TextKeySupplement = v;
      }
      Name = RecipientName1 + RecipientName2;
      Purpose = string.Concat(PurposeLines);
      MatchCollection keys = sepaKey.Matches(Purpose);
      ContainsSepa = keys.Count > 0;
      SepaPurpose = (keys.Count > 0 ? Purpose.Substring(0, keys[0].Index) : Purpose).Trim();
      for (int i = 0; i < keys.Count; i++)
      {
        int start = keys[i].Index + keys[i].Length;
        int end = i + 1 < keys.Count ? keys[i + 1].Index : Purpose.Length;
        string v = Purpose.Substring(start, end - start).Trim();
        switch (keys[i].Groups[1].Value)
        {
          case "EREF": EndToEndID = v; break;
          case "KREF": CustomerReference = v; break;
          case "MREF": MandateReference = v; break;
          case "CRED": CreditorID = v; break;
          case "SVWZ": SepaPurpose = v; break;
          case "ABWA": DifferentOriginator = v; break;
          case "ABWE": DifferentRecipient = v; break;
          case "PURP": PurposeCode = v; break;
        }
      }
    }

    /// <summary>Writes one booking of the simulated bank as a :61: and a structured :86: field (CRLF-terminated).</summary>
    internal static string Write(XElement b)
    {
      decimal amount = Dec(b, "Amount", 0m);
      DateTime date = Date(b, "Date", DateTime.Today);
      string code = Attr(b, "Code", amount < 0 ? "116" : "166").PadLeft(3, '0');
      string custRef = Clean(Attr(b, "CustomerReference"));
      var sb = new StringBuilder(":61:");
      sb.Append(Date(b, "ValueDate", date).ToString("yyMMdd")).Append(date.ToString("MMdd")).Append(amount < 0 ? "D" : "C");
      sb.Append(Money(amount)).Append('N').Append(code).Append(custRef.Length > 0 && custRef.Length <= 16 ? custRef : "NONREF").Append("\r\n");

      var purpose = new List<string>();
      bool sepa = new[] { "Iban", "EndToEndId", "CustomerReference", "MandateId", "CreditorId", "PurposeCode", "DifferentOriginator", "DifferentRecipient" }.Any(n => Attr(b, n).Length > 0);
      string[][] parts = sepa
        ? new[] { new[] { "EREF+", "EndToEndId" }, new[] { "KREF+", "CustomerReference" }, new[] { "MREF+", "MandateId" }, new[] { "CRED+", "CreditorId" },
            new[] { "SVWZ+", "Purpose" }, new[] { "ABWA+", "DifferentOriginator" }, new[] { "ABWE+", "DifferentRecipient" }, new[] { "PURP+", "PurposeCode" } }
        : new[] { new[] { "", "Purpose" } };
      foreach (string[] p in parts)
      {
        string v = Clean(Attr(b, p[1]));
        if (v.Length > 0)
          purpose.AddRange(Chunks(p[0] + v, 27));
      }

      var d = new List<string> { code, "00" + Clean(Attr(b, "Text", amount < 0 ? "Überweisung" : "Gutschrift")) };
      if (Attr(b, "PrimaNota").Length > 0)
        d.Add("10" + Clean(Attr(b, "PrimaNota")));
      for (int i = 0; i < purpose.Count && i < 14; i++)
        d.Add((i < 10 ? 20 + i : 50 + i) + purpose[i]);
      if (Attr(b, "Bic").Length > 0)
        d.Add("30" + Clean(Attr(b, "Bic")));
      if (Attr(b, "Iban").Length > 0)
        d.Add("31" + Clean(Attr(b, "Iban")));
      List<string> name = Chunks(Clean(Attr(b, "Name")), 27);
      for (int i = 0; i < name.Count && i < 2; i++)
        d.Add((32 + i) + name[i]);
      if (Attr(b, "TextKeySupplement").Length > 0)
        d.Add("34" + Clean(Attr(b, "TextKeySupplement")));
      sb.Append(":86:").Append(string.Join("\r\n", Chunks(string.Join("?", d), 65))).Append("\r\n");
      return sb.ToString();
    }

    internal static string Attr(XElement e, string name, string def = "")
    {
      return (string)e.Attribute(name) ?? def;
    }

    internal static decimal Dec(XElement e, string name, decimal def)
    {
      string v = (string)e.Attribute(name);
      return string.IsNullOrEmpty(v) ? def : decimal.Parse(v, CultureInfo.InvariantCulture);
    }

    internal static DateTime Date(XElement e, string name, DateTime def)
    {
      string v = (string)e.Attribute(name);
      return string.IsNullOrEmpty(v) ? def : DateTime.ParseExact(v, "yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    /// <summary>Swift amount: absolute value, decimal comma.</summary>
    internal static string Money(decimal amount)
    {
      return Math.Abs(amount).ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ',');
    }

    static string Clean(string v)
    {
      return v.Replace('?', '.').Replace('\r', ' ').Replace('\n', ' ');
    }

    static List<string> Chunks(string v, int size)
    {
      var list = new List<string>();
      for (int i = 0; i < v.Length; i += size)
        list.Add(v.Substring(i, Math.Min(size, v.Length - i)));
      return list;
    }
  }

  public class BACSwiftStatement
  {
    string text = "";

    public List<BACSwiftStatementLine> StatementLines { get; } = new List<BACSwiftStatementLine>();
    public string OpeningBalanceCurrencyCode { get; private set; } = "";
    public DateTime OpeningBalanceDate { get; private set; }
    public decimal OpeningBalanceAmount { get; private set; }
    public string ClosingBalanceCurrencyCode { get; private set; } = "";
    public DateTime ClosingBalanceDate { get; private set; }
    public decimal ClosingBalanceAmount { get; private set; }
    public string StatementNumber { get; private set; } = "";
    public string AccountIdentificationCode { get; private set; } = "";

    public void Load(string fileName)
    {
      Read(File.ReadAllText(fileName, Encoding.Latin1));
    }

    public void Load(byte[] data)
    {
      Read(Encoding.Latin1.GetString(data));
    }

    /// <summary>The statement's MT940 text (ISO-8859-1).</summary>
    public byte[] Save()
    {
      return Encoding.Latin1.GetBytes(text);
    }

    internal static BACSwiftStatement Parse(string mt940)
    {
      var s = new BACSwiftStatement();
      s.Read(mt940);
      return s;
    }

    /// <summary>MT940 with one statement: opening balance, the bookings, closing balance = opening + sum, dated at the latest booking.</summary>
    internal static string Write(string accountIdentification, string statementNumber, string currency, decimal openingBalance, DateTime openingDate, IEnumerable<XElement> bookings)
    {
      var sb = new StringBuilder();
      sb.Append(":20:STARTUMS\r\n:25:").Append(accountIdentification).Append("\r\n:28C:").Append(statementNumber).Append("\r\n");
      sb.Append(":60F:").Append(Balance(openingBalance, openingDate, currency)).Append("\r\n");
      decimal closing = openingBalance;
      DateTime closingDate = openingDate;
      foreach (XElement b in bookings)
      {
        sb.Append(BACSwiftStatementLine.Write(b));
        closing += BACSwiftStatementLine.Dec(b, "Amount", 0m);
        DateTime date = BACSwiftStatementLine.Date(b, "Date", openingDate);
        if (date > closingDate)
          closingDate = date;
      }
      sb.Append(":62F:").Append(Balance(closing, closingDate, currency)).Append("\r\n-\r\n");
      return sb.ToString();
    }

    static string Balance(decimal amount, DateTime date, string currency)
    {
      return (amount < 0 ? "D" : "C") + date.ToString("yyMMdd") + currency + BACSwiftStatementLine.Money(amount);
    }

    static void ReadBalance(string field, out decimal amount, out DateTime date, out string currency)
    {
      date = DateTime.ParseExact(field.Substring(1, 6), "yyMMdd", CultureInfo.InvariantCulture);
      currency = field.Substring(7, 3);
      amount = decimal.Parse(field.Substring(10).Trim().Replace(',', '.'), CultureInfo.InvariantCulture);
      if (field[0] == 'D')
        amount = -amount;
    }

    /// <summary>Reads MT940 (also MT942) text; several statements give one list of lines, the first opening and the last closing balance.</summary>
    void Read(string mt)
    {
      text = mt;
      StatementLines.Clear();
      OpeningBalanceCurrencyCode = ClosingBalanceCurrencyCode = StatementNumber = AccountIdentificationCode = "";
      OpeningBalanceDate = ClosingBalanceDate = DateTime.MinValue;
      OpeningBalanceAmount = ClosingBalanceAmount = 0m;
      string number = "", currency = "";
      decimal amount;
      DateTime date;
      BACSwiftStatementLine line = null;
      foreach (string[] f in BACSwiftStatementLine.Fields(mt))
      {
        switch (f[0])
        {
          case "25":
            if (AccountIdentificationCode.Length == 0)
              AccountIdentificationCode = f[1];
            break;
          case "28C":
            number = f[1];
            if (StatementNumber.Length == 0)
              StatementNumber = number;
            break;
          case "34F":
            currency = f[1].Substring(0, 3);
            break;
          case "60F":
          case "60M":
            ReadBalance(f[1], out amount, out date, out currency);
            if (OpeningBalanceCurrencyCode.Length == 0)
            {
              OpeningBalanceAmount = amount;
              OpeningBalanceDate = date;
              OpeningBalanceCurrencyCode = currency;
            }
            break;
          case "62F":
          case "62M":
            ReadBalance(f[1], out amount, out date, out currency);
            ClosingBalanceAmount = amount;
            ClosingBalanceDate = date;
            ClosingBalanceCurrencyCode = currency;
            line = null;
            break;
          case "61":
            line = BACSwiftStatementLine.Parse(f[1], currency, number);
            StatementLines.Add(line);
            break;
          case "86":
            if (line != null)
              line.ParseDetails(f[1]);
            line = null;
            break;
        }
      }
    }
  }

  public class BACSwiftInterimTransactionReport
  {
    public List<BACSwiftStatementLine> StatementLines { get; } = new List<BACSwiftStatementLine>();

    public void Load(string fileName)
    {
      StatementLines.Clear();
      StatementLines.AddRange(BACSwiftStatement.Parse(File.ReadAllText(fileName, Encoding.Latin1)).StatementLines);
    }

    internal static BACSwiftInterimTransactionReport Parse(string mt942)
    {
      var r = new BACSwiftInterimTransactionReport();
      r.StatementLines.AddRange(BACSwiftStatement.Parse(mt942).StatementLines);
      return r;
    }

    /// <summary>MT942 of the not yet booked bookings, with the count and sum of debits and credits.</summary>
    internal static string Write(string accountIdentification, string currency, IEnumerable<XElement> bookings)
    {
      DateTimeOffset now = DateTimeOffset.Now;
      var sb = new StringBuilder();
      sb.Append(":20:STARTDISP\r\n:25:").Append(accountIdentification).Append("\r\n:28C:1\r\n:34F:").Append(currency).Append("0,00\r\n");
      sb.Append(":13D:").Append(now.ToString("yyMMddHHmm")).Append(now.Offset < TimeSpan.Zero ? "-" : "+").Append(now.Offset.ToString("hhmm")).Append("\r\n");
      int debits = 0, credits = 0;
      decimal debitSum = 0m, creditSum = 0m;
      foreach (XElement b in bookings)
      {
        sb.Append(BACSwiftStatementLine.Write(b));
        decimal amount = BACSwiftStatementLine.Dec(b, "Amount", 0m);
        if (amount < 0)
        {
          debits++;
          debitSum += amount;
        }
        else
        {
          credits++;
          creditSum += amount;
        }
      }
      sb.Append(":90D:").Append(debits).Append(currency).Append(BACSwiftStatementLine.Money(debitSum)).Append("\r\n");
      sb.Append(":90C:").Append(credits).Append(currency).Append(BACSwiftStatementLine.Money(creditSum)).Append("\r\n-\r\n");
      return sb.ToString();
    }
  }

  public class BACSwiftStatementOfHoldings
  {
    readonly List<BACSwiftStatementOfHoldingsEntry> entries = new List<BACSwiftStatementOfHoldingsEntry>();

    public decimal FinalValueAmount { get; private set; }
    public string FinalValueCurrencyCode { get; private set; } = "";
    public string PageNumber { get; private set; } = "";
    public string RelatedReference { get; private set; } = "";
    public string SafekeepingAccount { get; private set; } = "";
    public DateTime StatementPeriod { get; private set; }
    public string TransactionReferenceNumber { get; private set; } = "";
    public IEnumerable<BACSwiftStatementOfHoldingsEntry> StatementOfHoldingsEntries { get { return entries; } }

    /// <summary>Statement of holdings from the simulated bank's Holding elements; value = quantity x price (/100 for a face amount "FMT").</summary>
    internal static BACSwiftStatementOfHoldings Create(string safekeepingAccount, string currency, DateTime date, IEnumerable<XElement> holdings)
    {
      var s = new BACSwiftStatementOfHoldings { SafekeepingAccount = safekeepingAccount, FinalValueCurrencyCode = currency, StatementPeriod = date, PageNumber = "1", TransactionReferenceNumber = "NONREF" };
      foreach (XElement h in holdings)
      {
        string type = BACSwiftStatementLine.Attr(h, "QuantityType", "UNT");
        string priceCurrency = BACSwiftStatementLine.Attr(h, "PriceCurrency", type == "FMT" ? "PCT" : currency);
        string isin = BACSwiftStatementLine.Attr(h, "Isin"), wkn = BACSwiftStatementLine.Attr(h, "Wkn"), name = BACSwiftStatementLine.Attr(h, "Name");
        decimal quantity = BACSwiftStatementLine.Dec(h, "Quantity", 0m), price = BACSwiftStatementLine.Dec(h, "Price", 0m), rate = BACSwiftStatementLine.Dec(h, "ExchangeRate", 0m);
        decimal value = quantity * price / (type == "FMT" ? 100m : 1m) / (rate != 0m ? rate : 1m);
        bool available = BACSwiftStatementLine.Attr(h, "Available", "true") != "false";
        var e = new BACSwiftStatementOfHoldingsEntry
        {
          ISIN = isin,
          WKN = wkn,
          IdentificationOfSecurities = ("ISIN " + isin + " /DE/" + wkn + " " + name).Trim(),
          EntryIdentification = name,
          DetailsNarrative = BACSwiftStatementLine.Attr(h, "Narrative"),
          SecuritiesQuantity = quantity,
          SecuritiesType = type,
          SecuritiesQualifier = "AGGR",
          PricePerUnitAmount = price,
          PricePerUnitCurrencyCode = priceCurrency,
          PricePerUnitQualifier = "MRKT",
          DateOfPrice = BACSwiftStatementLine.Date(h, "PriceDate", date),
          PlaceOfPrice = BACSwiftStatementLine.Attr(h, "PlaceOfPrice"),
          InitialPricePerUnitAmount = h.Attribute("PurchasePrice") == null ? (decimal?)null : BACSwiftStatementLine.Dec(h, "PurchasePrice", 0m),
          InitialPricePerUnitCurrencyCode = BACSwiftStatementLine.Attr(h, "PurchasePriceCurrency", priceCurrency),
          InterestRate = h.Attribute("InterestRate") == null ? (decimal?)null : BACSwiftStatementLine.Dec(h, "InterestRate", 0m),
          AccruedInterestAmount = BACSwiftStatementLine.Dec(h, "AccruedInterest", 0m),
          AccruedInterestDays = (int)BACSwiftStatementLine.Dec(h, "AccruedInterestDays", 0m),
          AccruedInterestCurrencyCode = h.Attribute("AccruedInterest") == null ? "" : currency,
          ExchangeRate = rate,
          ExchangeRateEx = rate,
          ExchangeFirstCurrency = rate != 0m ? currency : "",
          ExchangeSecondCurrency = rate != 0m ? priceCurrency : "",
          PlaceOfSafeKeeping = BACSwiftStatementLine.Attr(h, "PlaceOfSafekeeping"),
          TypeOfSafeKeeping = BACSwiftStatementLine.Attr(h, "TypeOfSafekeeping"),
          SecuritiesAvailable = available,
          SecuritiesAvailableQualifier = available ? "AVAI" : "NAVL",
          SecuritiesNotAvailableDetailsNarrative = BACSwiftStatementLine.Attr(h, "NotAvailableReason"),
          SecuritiesNotAvailableUntilDate = BACSwiftStatementLine.Attr(h, "NotAvailableUntil"),
          SenderToReceiverInformation = "",
          ValueAmount = Math.Round(value, 2),
          ValueCurrencyCode = currency,
          ValueDate = date
        };
        s.entries.Add(e);
        s.FinalValueAmount += e.ValueAmount;
      }
      return s;
    }
  }

  public class BACSwiftStatementOfHoldingsEntry
  {
    public decimal AccruedInterestAmount { get; internal set; }
    public decimal ExchangeRate { get; internal set; }
    public decimal ExchangeRateEx { get; internal set; }
    public decimal PricePerUnitAmount { get; internal set; }
    public decimal SecuritiesQuantity { get; internal set; }
    public decimal ValueAmount { get; internal set; }
    public decimal? InitialPricePerUnitAmount { get; internal set; }
    public decimal? InterestRate { get; internal set; }
    public int AccruedInterestDays { get; internal set; }
    public bool SecuritiesAvailable { get; internal set; }
    public DateTime DateOfPrice { get; internal set; }
    public DateTime ValueDate { get; internal set; }
    public string AccruedInterestCurrencyCode { get; internal set; }
    public string DetailsNarrative { get; internal set; }
    public string EntryIdentification { get; internal set; }
    public string ExchangeFirstCurrency { get; internal set; }
    public string ExchangeSecondCurrency { get; internal set; }
    public string IdentificationOfSecurities { get; internal set; }
    public string InitialPricePerUnitCurrencyCode { get; internal set; }
    public string ISIN { get; internal set; }
    public string WKN { get; internal set; }
    public string PlaceOfPrice { get; internal set; }
    public string PlaceOfSafeKeeping { get; internal set; }
    public string PricePerUnitCurrencyCode { get; internal set; }
    public string PricePerUnitQualifier { get; internal set; }
    public string SecuritiesAvailableQualifier { get; internal set; }
    public string SecuritiesNotAvailableDetailsNarrative { get; internal set; }
    public string SecuritiesNotAvailableUntilDate { get; internal set; }
    public string SecuritiesQualifier { get; internal set; }
    public string SecuritiesType { get; internal set; }
    public string SenderToReceiverInformation { get; internal set; }
    public string TypeOfSafeKeeping { get; internal set; }
    public string ValueCurrencyCode { get; internal set; }
  }
}
