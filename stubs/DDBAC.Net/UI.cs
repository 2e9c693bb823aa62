// Stand-in for the DDBAC banking component, which is not available here:
// the banking entry points and DDBAC's dialogs. No window ever opens: a dialog asks the program's
// dialog data provider for each of its pages, leaves out a page marked Skip="1" and writes each page
// it shows to the trace file.
using System;
using System.Linq;
using System.Xml;
using DDBAC.Net.UI;

namespace DDBAC.Net
{
  public static class BACBanking
  {
    public static BACTicket Ticket { get { return null; } }
    public static BACDialogDataProvider DialogDataProvider { get; set; }
    public static BACContactDataProvider ContactDataProvider { get; set; }
    public static string ApplicationVersion { get { return typeof(BACBanking).Assembly.GetName().Version.ToString(); } }
    public static string ProductName { get; private set; }
    public static string ProductVersion { get; private set; }

    public static void SetProductNameAndVersion(string product, string version)
    {
      ProductName = product;
      ProductVersion = version;
    }

    /// <summary>The contacts control panel: lists the stored contacts on its page.</summary>
    public static void RunContactsCPL(IntPtr parent)
    {
      BACContacts contacts = new BACContacts();
      contacts.Populate(string.Empty);
      BACDialogs.ShowPage("Contacts", null, string.Join(";", contacts.Select(c => c.Name)));
    }

    public static void ShowChipcardReadersDialog(IntPtr parent)
    {
      CardTerminal.Chipdrive chipdrive = CardTerminal.Manager.GetDefaultChipdrive();
      BACDialogs.ShowPage("ChipcardReaders", null, chipdrive == null ? string.Empty : chipdrive.Name);
    }
  }

  internal static class BACDialogs
  {
    /// <summary>Asks the dialog data provider for the page; false when the page is skipped.</summary>
    internal static bool ShowPage(string name, BACContact contact, string items = null)
    {
      XmlDocument param = new XmlDocument();
      XmlElement values = param.CreateElement("Param");
      param.AppendChild(values);
      if (contact != null)
        foreach (string key in new[] { "BankCode", "UserID", "CustomerID" })
          values.SetAttribute(key, contact[key]);
      if (items != null)
        values.SetAttribute("Items", items);
      BACDialogDataProvider provider = BACBanking.DialogDataProvider ?? new BACDialogDataProvider();
      XmlElement page = provider.CreateDialog(values, name).DocumentElement;
      if (page.GetAttribute("Skip") == "1")
        return false;
      BACConfig.Trace("Dialog " + string.Join(" ", page.Attributes.Cast<XmlAttribute>().Select(a => a.Name + "=\"" + a.Value + "\"")));
      return true;
    }
  }
}

namespace DDBAC.Net.UI
{
  /// <summary>Answers DDBAC's dialogs in place of its windows; a program derives from it.</summary>
  public class BACDialogDataProvider
  {
    public virtual BACDialogResults QueryTAN(IntPtr hWnd, BACContact aContact, BACChallengeResponseData aChallengeResponse, BACTwoStepProcedure aConcreteTwoStepProcedure, BACSegment aOrderSegment)
    {
      return BACDialogResults.DialogResultCancel;
    }

    public virtual BACDialogResults QueryPIN(IntPtr hWnd, BACContact aContact)
    {
      return BACDialogResults.DialogResultCancel;
    }

    /// <summary>The page's dialog resource: its name and the values it shows.</summary>
    public virtual XmlDocument CreateDialog(XmlNode aParam, string sDialogName)
    {
      XmlDocument page = new XmlDocument();
      XmlElement resource = page.CreateElement("DialogResource");
      resource.SetAttribute("Name", sDialogName);
      foreach (XmlAttribute attribute in aParam.Attributes)
        resource.SetAttribute(attribute.Name, attribute.Value);
      page.AppendChild(resource);
      return page;
    }
  }
}
