// Stand-in for the DDBAC banking component, which is not available here:
// the bank directory (BankDirectory.xml, embedded), its connections and contact parameters, account check digits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DDBAC.Net
{
  public enum BACBankSearchFields { Bankcode }

  public enum BACBankSearchOptions { Contains }

  public class BACContactParameter
  {
    public BACContactParameter()
    {
    }

    internal BACContactParameter(BACBankConnection connection, string defaultValue)
    {
      Connection = connection;
      DefaultValue = defaultValue;
      Value = defaultValue;
    }

    internal BACBankConnection Connection { get; }
    public string ID { get; set; }
    public string DefaultValue { get; }
    public string Value { get; set; }
    public string Label { get; set; }
    public bool IsMandatory { get; set; }
    public bool IsVisible { get; set; }
    public int MinLength { get; set; }
    public int MaxLength { get; set; }

    public bool IsValid()
    {
      int length = (Value ?? string.Empty).Length;
      if (length == 0)
        return !IsMandatory;
      return (MinLength <= 0 || length >= MinLength) && (MaxLength <= 0 || length <= MaxLength);
    }
  }

  public class BACBankConnection
  {
    internal BACBankConnection(BACBankInfo bank, XElement element)
    {
      Bank = bank;
      Kind = element.Name.LocalName;
      FinTSVersion = (string)element.Attribute("FinTSVersion") ?? string.Empty;
      SupportedRdhVersionsAsString = (string)element.Attribute("SupportedRdhVersions") ?? string.Empty;
      SecurityMediaDetailID = (string)element.Attribute("SecurityMediaDetailID") ?? string.Empty;
      XElement set = BACBankInfo.Directory.Elements("ParameterSet").First(s => (string)s.Attribute("Id") == (string)element.Attribute("Parameters"));
      Parameters = set.Elements("Parameter").Select(p => new BACContactParameter(this, (string)element.Attribute((string)p.Attribute("Id")) ?? (string)p.Attribute("Default") ?? string.Empty)
      {
        ID = (string)p.Attribute("Id"),
        Label = (string)p.Attribute("Label"),
        IsMandatory = (bool?)p.Attribute("Mandatory") ?? false,
        IsVisible = (bool?)p.Attribute("Visible") ?? false,
        MinLength = (int?)p.Attribute("MinLength") ?? 0,
        MaxLength = (int?)p.Attribute("MaxLength") ?? 0
      }).ToList();
    }

    internal BACBankInfo Bank { get; }
    /// <summary>"PinTan", "FinTS" or "WebScraping".</summary>
    internal string Kind { get; }
    public IEnumerable<BACContactParameter> Parameters { get; }
    public string SupportedRdhVersionsAsString { get; }
    public string FinTSVersion { get; }
    public string SecurityMediaDetailID { get; }
  }

  public class BACBankSearchResult
  {
    public string BankCode { get; internal set; }
    public string Bankname { get; internal set; }
  }

  public class BACSecurityField
  {
    public int MaxLength { get; internal set; }
    public int MinLength { get; internal set; }
    public string Label { get; internal set; }
  }

  public static class BACSecurityMediaDetail
  {
    public static BACSecurityField GetAuthenticationField(string securityMediaDetailId)
    {
      XElement field = BACBankInfo.Directory.Elements("SecurityField").FirstOrDefault(f => (string)f.Attribute("Id") == securityMediaDetailId);
      if (field == null)
        return null;
      return new BACSecurityField { Label = (string)field.Attribute("Label"), MinLength = (int)field.Attribute("MinLength"), MaxLength = (int)field.Attribute("MaxLength") };
    }
  }

  public class BACBankInfo
  {
    static XElement directory;

    /// <summary>The root of the embedded BankDirectory.xml.</summary>
    internal static XElement Directory
    {
      get
      {
        if (directory == null)
        {
          using (Stream stream = typeof(BACBankInfo).Assembly.GetManifestResourceStream("DDBAC.Net.BankDirectory.xml"))
            directory = XDocument.Load(stream).Root;
        }
        return directory;
      }
    }

    BACBankInfo(XElement element)
    {
      Bankname = (string)element.Attribute("Name");
      BankCode = (string)element.Attribute("BankCode");
      CountryCode = (string)element.Attribute("Country");
      BIC = (string)element.Attribute("Bic") ?? string.Empty;
      UseBlz = (string)element.Attribute("UseBlz") ?? string.Empty;
      SupportedFintsVersions = (string)element.Attribute("FinTSVersions") ?? string.Empty;
      CheckMethod = (string)element.Attribute("CheckMethod");
      Xml = element.ToString();
      PinTanConnection = ReadConnection(element, "PinTan");
      FinTSConnection = ReadConnection(element, "FinTS");
      WebscrapingConnection = ReadConnection(element, "WebScraping");
    }

    BACBankConnection ReadConnection(XElement element, string kind)
    {
      XElement connection = element.Element(kind);
      return connection == null ? null : new BACBankConnection(this, connection);
    }

    public static string DefaultCustomerIDName { get { return "Kunden-ID"; } }
    public static string DefaultUserIDName { get { return "Benutzerkennung"; } }

    public string Bankname { get; }
    public string BankCode { get; }
    public string CountryCode { get; }
    public string BIC { get; }
    public string UseBlz { get; }
    public string SupportedFintsVersions { get; }
    public string Xml { get; }
    /// <summary>The bank's account check-digit method ("00", "09").</summary>
    internal string CheckMethod { get; }
    public BACBankConnection PinTanConnection { get; }
    public BACBankConnection FinTSConnection { get; }
    public BACBankConnection WebscrapingConnection { get; }

    /// <summary>A new object (with new parameter objects) on each call; null for an unknown code.</summary>
    public static BACBankInfo FindByBlz(string blz)
    {
      XElement bank = Directory.Elements("Bank").FirstOrDefault(b => (string)b.Attribute("BankCode") == blz);
      return bank == null ? null : new BACBankInfo(bank);
    }

    public static List<BACBankSearchResult> FindBank(string text, BACBankSearchFields field, BACBankSearchOptions opt)
    {
      return Directory.Elements("Bank")
        .Where(b => ((string)b.Attribute("BankCode")).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
        .Select(b => new BACBankSearchResult { BankCode = (string)b.Attribute("BankCode"), Bankname = (string)b.Attribute("Name") })
        .ToList();
    }

    public static bool CheckAccountNumber(string bankCode, string accountNumber)
    {
      BACBankInfo bank = FindByBlz(bankCode);
      return bank != null && bank.CheckAccountNumber(accountNumber);
    }

    public bool CheckAccountNumber(string accountNumber)
    {
      return CheckAccountNumberByMethod(CheckMethod, accountNumber);
    }

    /// <summary>German check-digit methods: "00" (mod 10, weights 2,1,2,... from the right), "09" (no check); others fail.</summary>
    internal static bool CheckAccountNumberByMethod(string method, string accountNumber)
    {
      if (string.IsNullOrEmpty(accountNumber) || accountNumber.Length > 10 || !accountNumber.All(char.IsAsciiDigit))
        return false;
      string number = accountNumber.PadLeft(10, '0');
      switch (method)
      {
        case "00":
          int sum = 0;
          for (int i = 0; i < 9; i++)
          {
            int product = (number[8 - i] - '0') * (i % 2 == 0 ? 2 : 1);
            sum += product / 10 + product % 10;
          }
          return (10 - sum % 10) % 10 == number[9] - '0';
        case "09":
          return true;
        default:
          return false;
      }
    }
  }
}
