// Stand-in for the DDBAC banking component, which is not available here:
// accounts (the bank's user parameter data, UPD) and BPD segments as the simulated bank hands them out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DDBAC.Net
{
  /// <summary>A BPD parameter segment (or a response segment): its type and its data elements by name.</summary>
  public class BACSegment
  {
    internal BACSegment(XElement element)
    {
      Element = element;
    }

    internal XElement Element { get; private set; }

    public string Type { get { return (string)Element.Attribute("Code"); } }

    public string GetDEString(string deName, int index)
    {
      string[] values = (Str(deName) ?? string.Empty).Split(';');
      return index < values.Length ? values[index] : string.Empty;
    }

    internal string Str(string name) { return (string)Element.Attribute(name); }
    internal int? Int(string name) { return (int?)Element.Attribute(name); }
    internal bool? Bool(string name) { return (bool?)Element.Attribute(name); }
  }

  public class BACAccount
  {
    readonly XElement account;

    public BACAccount()
    {
      account = new XElement("Account");
    }

    internal BACAccount(BACContact contact, XElement account)
    {
      Contact = contact;
      this.account = account;
    }

    string Get(string name) { return (string)account.Attribute(name); }
    void Set(string name, string value) { account.SetAttributeValue(name, value); }

    public BACContact Contact { get; private set; }
    public string AcctName { get { return Get("Name"); } }
    public string IBAN { get { return Get("Iban"); } set { Set("Iban", value); } }
    public string BIC { get { return Get("Bic"); } set { Set("Bic", value); } }
    public string AccountNumber { get { return Get("Number"); } }
    public string SubAccountNumber { get { return Get("SubAccount"); } }
    public string BankCode { get { return Get("BankCode"); } }
    public string Currency { get { return Get("Currency") ?? "EUR"; } }
    public string NameEins { get { return Get("Owner"); } }
    public string NameZwei { get { return Get("Owner2"); } }
    public string CustomerID { get { return Get("CustomerID"); } }
    public string SepaName { internal get { return Get("Owner"); } set { Set("Owner", value); } }
    public int AccountType { get { return (int?)account.Attribute("Type") ?? 0; } }

    public string CountryCode
    {
      get { return Get("Country") ?? (IBAN != null && IBAN.Length > 2 ? IBAN.Substring(0, 2) : "DE"); }
      set { Set("Country", value); }
    }

    public IEnumerable<AvailableTransaction> AvailableTransactions
    {
      get { return (Get("Jobs") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(j => new AvailableTransaction(j)).ToList(); }
    }

    /// <summary>The bank's parameter segment for a job, when the bank offers the job and the account allows it; null otherwise.</summary>
    public BACSegment FindOptimalBPDSegment(string hbciCode)
    {
      if (Contact == null || !AvailableTransactions.Any(t => SimBank.BpdCode(t.Type) == hbciCode))
        return null;
      return Contact.FindSegment(hbciCode);
    }

    public class AvailableTransaction
    {
      internal AvailableTransaction(string type)
      {
        Type = type;
      }

      public string Type { get; private set; }
    }
  }

  public class BACAccounts : IEnumerable<BACAccount>
  {
    readonly List<BACAccount> accounts;

    internal BACAccounts(List<BACAccount> accounts)
    {
      this.accounts = accounts;
    }

    public IEnumerator<BACAccount> GetEnumerator() { return accounts.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }
}
