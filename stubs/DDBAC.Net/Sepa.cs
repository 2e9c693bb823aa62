// Stand-in for the DDBAC banking component, which is not available here:
// the SEPA message of a payment job (pain.001 / pain.008 data), its orders and its check (Verify).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DDBAC.Net.IbanKonverter;

namespace DDBAC.Net
{
  public class BACSepaMessage
  {
    internal const string CreditTransfer = "urn:iso:std:iso:20022:tech:xsd:pain.001.001.09";
    internal const string DirectDebit = "urn:iso:std:iso:20022:tech:xsd:pain.008.001.08";
    string descriptor;

    public BACSepaMessage()
    {
      Orders = new BACSepaOrders();
    }

    public BACSepaOrders Orders { get; private set; }
    public BACAccount FromAccount { get; set; }
    public bool BtchBookg { internal get; set; }
    public DateTime ExecutionDate { get; set; }
    public string DirDebType { internal get; set; }

    /// <summary>The pain descriptor; without one set, the current pain.001 (or pain.008 for direct debits).</summary>
    public string Descriptor
    {
      internal get { return descriptor ?? (DirDebType != null ? DirectDebit : CreditTransfer); }
      set { descriptor = value; }
    }

    internal decimal Total { get { return Orders.Sum(o => o.Amount); } }

    /// <summary>Checks the message as the SEPA rules demand; message is empty when it is valid.</summary>
    public void Verify(ref string message)
    {
      message = Problem() ?? string.Empty;
    }

    /// <summary>The first thing wrong with the message, null when it is valid.</summary>
    internal string Problem()
    {
      if (FromAccount == null || string.IsNullOrEmpty(FromAccount.IBAN))
        return "Das Auftraggeberkonto fehlt.";
      if (Orders.Count == 0)
        return "Die SEPA-Nachricht enthält keinen Auftrag.";
      BACIbanKonverter konverter = new BACIbanKonverter();
      foreach (BACSepaOrder order in Orders)
      {
        string iban = order.ToAccount == null ? null : order.ToAccount.IBAN;
        if (konverter.CheckIban(iban) != BACIbanKonverterStatus.OK)
          return "Die IBAN " + iban + " ist ungültig.";
        if (order.Amount <= 0)
          return "Der Betrag muss größer als 0 sein.";
        if (string.IsNullOrWhiteSpace(order.Name))
          return "Der Name des Zahlungsempfängers fehlt.";
        if (order.CurrencyCode != "EUR")
          return "SEPA-Aufträge sind nur in EUR möglich.";
        if ((order.Purpose ?? string.Empty).Length > 140 || (order.EndToEndId ?? string.Empty).Length > 35)
          return "Verwendungszweck (140) oder End-to-End-Referenz (35) zu lang.";
        if (DirDebType != null && (string.IsNullOrEmpty(order.MandateId) || string.IsNullOrEmpty(order.CreditorId)))
          return "Mandatsreferenz und Gläubiger-ID sind Pflicht.";
      }
      if (DirDebType != null && !new[] { "FRST", "OOFF", "RCUR", "FNAL" }.Contains(DirDebType))
        return "Unbekannte Sequenz der Lastschrift: " + DirDebType;
      return null;
    }

    /// <summary>A message with the one order a bank element (ScheduledOrder, StandingOrder) holds.</summary>
    internal static BACSepaMessage Read(XElement element)
    {
      BACSepaMessage message = new BACSepaMessage { descriptor = (string)element.Attribute("Descriptor"), ExecutionDate = SimBank.Date(element, "ExecutionDate") };
      BACSepaOrder order = message.Orders.Add();
      order.ToAccount = new BACAccount { IBAN = (string)element.Attribute("Iban"), BIC = (string)element.Attribute("Bic"), SepaName = (string)element.Attribute("Name") };
      order.Amount = SimBank.Decimal(element, "Amount");
      order.CurrencyCode = (string)element.Attribute("Currency");
      order.Purpose = (string)element.Attribute("Purpose");
      order.EndToEndId = (string)element.Attribute("EndToEndId") ?? "NOTPROVIDED";
      order.PurposeCode = (string)element.Attribute("PurposeCode");
      return message;
    }

    /// <summary>Writes the message's first order to a bank element (ScheduledOrder, StandingOrder).</summary>
    internal void Write(XElement element)
    {
      BACSepaOrder order = Orders[0];
      element.SetAttributeValue("Descriptor", Descriptor);
      element.SetAttributeValue("Name", order.Name);
      element.SetAttributeValue("Iban", order.ToAccount.IBAN);
      element.SetAttributeValue("Bic", order.ToAccount.BIC);
      element.SetAttributeValue("Amount", order.Amount.ToString(CultureInfo.InvariantCulture));
      element.SetAttributeValue("Currency", order.CurrencyCode);
      element.SetAttributeValue("Purpose", order.Purpose);
      element.SetAttributeValue("EndToEndId", order.EndToEndId);
      element.SetAttributeValue("PurposeCode", order.PurposeCode);
    }
  }

  public class BACSepaOrders : IEnumerable<BACSepaOrder>
  {
    readonly List<BACSepaOrder> orders = new List<BACSepaOrder>();

    public BACSepaOrder this[int index] { get { return orders[index]; } }
    internal int Count { get { return orders.Count; } }

    public BACSepaOrder Add()
    {
      BACSepaOrder order = new BACSepaOrder();
      orders.Add(order);
      return order;
    }

    public IEnumerator<BACSepaOrder> GetEnumerator() { return orders.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }

  public class BACSepaOrder
  {
    public BACAccount ToAccount { get; set; }
    public string Name { get { return ToAccount == null ? null : ToAccount.SepaName; } }
    public decimal Amount { get; set; }
    public string CurrencyCode { get; set; }
    public string EndToEndId { get; set; }
    public string Purpose { get; set; }
    public string PurposeCode { get; set; }
    public string MandateId { internal get; set; }
    public DateTime MandateDate { internal get; set; }
    public string CreditorId { internal get; set; }
    public bool AmdmntInd { internal get; set; }
    public string OrgnlMndtId { internal get; set; }
    public string OrgnlDbtrAcctIBAN { internal get; set; }
    public string OrgnlDbtrAgt { internal get; set; }
    public string PstlAdrCtry { internal get; set; }
    public string PstlAdrLine { internal get; set; }
  }
}
