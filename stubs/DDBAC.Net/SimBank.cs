// Stand-in for the DDBAC banking component, which is not available here:
// the simulated bank that answers in place of a bank's FinTS server. It computes every answer from
// a bank file (<BankCode>.bank.xml in the data folder, or the file a connection names) and the job's input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DDBAC.Net
{
  /// <summary>A bank's answer that refuses a job or a dialog: a FinTS return code and its text.</summary>
  internal class BankRefusal : Exception
  {
    internal BankRefusal(int code, string text) : base(text)
    {
      Code = code;
    }

    internal int Code { get; private set; }
  }

  internal class SimBank
  {
    readonly string path;

    SimBank(string path, XDocument document)
    {
      this.path = path;
      Root = document.Root;
    }

    internal XElement Root { get; private set; }

    internal static string PathFor(string bankCode)
    {
      return Path.Combine(BACConfig.DataDir, bankCode + ".bank.xml");
    }

    /// <summary>Loads a bank file; null when there is none.</summary>
    internal static SimBank Load(string path)
    {
      if (string.IsNullOrEmpty(path) || !File.Exists(path))
        return null;
      return new SimBank(path, XDocument.Load(path));
    }

    internal static SimBank ForBankCode(string bankCode)
    {
      return Load(PathFor(bankCode));
    }

    /// <summary>Keeps a change of the bank's own state (PIN, lock) in its file.</summary>
    internal void Save()
    {
      Root.Document.Save(path);
    }

    internal XElement FindUser(string userId)
    {
      return Root.Elements("User").FirstOrDefault(u => (string)u.Attribute("UserID") == userId);
    }

    /// <summary>The BPD parameter segment of a job (e.g. HIKAZS), null when the bank does not offer it.</summary>
    internal XElement FindJob(string bpdCode)
    {
      return Root.Elements("Job").FirstOrDefault(j => (string)j.Attribute("Code") == bpdCode);
    }

    internal static XElement FindAccount(XElement user, string number, string iban)
    {
      return user.Elements("Account").FirstOrDefault(a => (!string.IsNullOrEmpty(number) && (string)a.Attribute("Number") == number)
        || (!string.IsNullOrEmpty(iban) && (string)a.Attribute("Iban") == iban));
    }

    /// <summary>Checks the user and PIN as the bank does at the start of a dialog.</summary>
    internal XElement Authenticate(string userId, string pin)
    {
      XElement user = FindUser(userId);
      if (user == null)
        throw new BankRefusal(9931, "Benutzerkennung unbekannt.");
      if ((bool?)user.Attribute("Locked") == true)
        throw new BankRefusal(9942, "PIN gesperrt.");
      if ((string)user.Attribute("Pin") != pin)
        throw new BankRefusal(9942, "PIN falsch.");
      return user;
    }

    /// <summary>UPD job code (HKxxx/DKxxx) to its BPD parameter segment code (HIxxxS/DIxxxS).</summary>
    internal static string BpdCode(string jobCode)
    {
      return jobCode.Substring(0, 1) + "I" + jobCode.Substring(2) + "S";
    }

    internal static decimal Decimal(XElement e, string name)
    {
      string value = (string)e.Attribute(name);
      return string.IsNullOrEmpty(value) ? 0m : decimal.Parse(value, CultureInfo.InvariantCulture);
    }

    internal static DateTime Date(XElement e, string name)
    {
      string value = (string)e.Attribute(name);
      return string.IsNullOrEmpty(value) ? DateTime.MinValue : DateTime.Parse(value, CultureInfo.InvariantCulture);
    }
  }
}
