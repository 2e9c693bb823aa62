// Stand-in for the DDBAC banking component, which is not available here:
// the jobs for scheduled (postdated) SEPA transfers and SEPA standing orders, kept by the simulated bank
// as ScheduledOrder and StandingOrder elements of the ordering account.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DDBAC.Net.FinTS.SEPA
{
  /// <summary>The simulated bank's StandingOrder elements.</summary>
  internal static class StandingOrderBank
  {
    /// <summary>Checks a standing order's schedule against the bank's parameters and writes the order to the element.</summary>
    internal static void Write(XElement element, BACSepaMessage message, BACStandingOrderDetails details, BACStandingOrderParam param)
    {
      DateTime first = Day(details.Execute_FirstTimeOn);
      DateTime? last = string.IsNullOrEmpty(details.LastScheduledDate) ? (DateTime?)null : Day(details.LastScheduledDate);
      int day = details.ExecDay ?? 0, period = details.PeriodLen ?? 0;
      bool monthly = details.TimeUnit == "M";
      if ((!monthly && details.TimeUnit != "W") || period < 1 || day < 1 || day > (monthly ? 31 : 7) || last < first
        || (monthly && !(Listed(param.Month_Days_Available, day) && Listed(param.PeriodLen_InMonths, period))))
        throw new BankRefusal(9010, "Turnus, Ausführungstag oder Laufzeit des Dauerauftrags sind nicht zulässig.");
      message.Write(element);
      element.SetAttributeValue("FirstDate", first.ToString("yyyy-MM-dd"));
      element.SetAttributeValue("LastDate", last == null ? null : last.Value.ToString("yyyy-MM-dd"));
      element.SetAttributeValue("TimeUnit", details.TimeUnit);
      element.SetAttributeValue("PeriodLen", period);
      element.SetAttributeValue("ExecDay", day);
    }

    static DateTime Day(string text)
    {
      DateTime day;
      if (!DateTime.TryParseExact(text, new[] { "yyyy-MM-dd", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
        throw new BankRefusal(9010, "Das Datum " + text + " ist ungültig.");
      return day;
    }

    /// <summary>FinTS lists days and months as two-digit numbers written one after the other ("0115" = 1 and 15); no list allows all.</summary>
    static bool Listed(string list, int value)
    {
      return string.IsNullOrEmpty(list) || Enumerable.Range(0, list.Length / 2).Any(i => list.Substring(2 * i, 2) == value.ToString("00"));
    }
  }

  public class BACOrderIdResponse
  {
    public string OrderID { get; internal set; }
  }

  public class BACLeadTimeParam
  {
    internal BACLeadTimeParam(BACSegment segment)
    {
      Min_LeadTime = segment.Int("Min_LeadTime");
      Max_LeadTime = segment.Int("Max_LeadTime");
    }

    public int? Min_LeadTime { get; private set; }
    public int? Max_LeadTime { get; private set; }
  }

  public class BACStandingOrderParam : BACLeadTimeParam
  {
    internal BACStandingOrderParam(BACSegment segment) : base(segment)
    {
      Month_Days_Available = segment.Str("Month_Days_Available");
      PeriodLen_InMonths = segment.Str("PeriodLen_InMonths");
    }

    public string Month_Days_Available { get; private set; }
    public string PeriodLen_InMonths { get; private set; }
  }

  public class BACStandingOrderModifyParam : BACStandingOrderParam
  {
    internal BACStandingOrderModifyParam(BACSegment segment) : base(segment)
    {
      Amt_Modifiable = segment.Bool("Amt_Modifiable");
      ExecDay_Modifiable = segment.Bool("ExecDay_Modifiable");
      First_ScheduledDate_Mod = segment.Bool("First_ScheduledDate_Mod");
      LastScheduledDate_Modif = segment.Bool("LastScheduledDate_Modif");
      PayeeAcct_Modifiable = segment.Bool("PayeeAcct_Modifiable");
      PayeeName_Modifiable = segment.Bool("PayeeName_Modifiable");
      PaymtPurpose_Modifiable = segment.Bool("PaymtPurpose_Modifiable");
      PeriodLen_Modifiable = segment.Bool("PeriodLen_Modifiable");
    }

    public bool? Amt_Modifiable { get; private set; }
    public bool? ExecDay_Modifiable { get; private set; }
    public bool? First_ScheduledDate_Mod { get; private set; }
    public bool? LastScheduledDate_Modif { get; private set; }
    public bool? PayeeAcct_Modifiable { get; private set; }
    public bool? PayeeName_Modifiable { get; private set; }
    public bool? PaymtPurpose_Modifiable { get; private set; }
    public bool? PeriodLen_Modifiable { get; private set; }
  }

  public class SubmitPostdatedSEPASingRemitt : BACJob<BACOrderIdResponse>
  {
    public SubmitPostdatedSEPASingRemitt(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public string SEPADescriptor { get { return SEPAPainMessage.Descriptor; } }
    internal override string Code { get { return "HKCSE"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      PaymentBank.Check(bank, account, SEPAPainMessage);
      BACLeadTimeParam param = new Parameter(PaymentBank.Segment(bank, Parameter.HBCICode)).SubmitPostdatedSEPASingRemitt_Param;
      PaymentBank.LeadTime(SEPAPainMessage.ExecutionDate, param.Min_LeadTime, param.Max_LeadTime);
      string orderId = PaymentBank.NewOrderId(bank, "CS");
      XElement order = new XElement("ScheduledOrder", new XAttribute("OrderId", orderId), new XAttribute("ExecutionDate", SEPAPainMessage.ExecutionDate.ToString("yyyy-MM-dd")));
      SEPAPainMessage.Write(order);
      // This stub makes up the order id itself and keeps the scheduled order as an element of the
      // account in its in-memory bank. With DDBAC, the bank's server keeps the order and the id
      // comes from the bank's answer.
      account.Add(order);
      Responses.Add(new BACOrderIdResponse { OrderID = orderId });
      Answer(10, "Der terminierte Auftrag wurde entgegengenommen.");
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HICSES";

      public Parameter(BACSegment segment)
      {
        SubmitPostdatedSEPASingRemitt_Param = new BACLeadTimeParam(segment);
      }

      public BACLeadTimeParam SubmitPostdatedSEPASingRemitt_Param { get; private set; }
    }
  }

  public class ModifyPostdatedSEPASingRemitt : BACJob<BACOrderIdResponse>
  {
    public ModifyPostdatedSEPASingRemitt(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public string OrderID { internal get; set; }
    public string SEPADescriptor { get { return SEPAPainMessage.Descriptor; } }
    internal override string Code { get { return "HKCSA"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      PaymentBank.Check(bank, account, SEPAPainMessage);
      XElement order = PaymentBank.FindOrder(account, "ScheduledOrder", OrderID);
      BACLeadTimeParam param = new BACLeadTimeParam(PaymentBank.Segment(bank, SimBank.BpdCode(Code)));
      PaymentBank.LeadTime(SEPAPainMessage.ExecutionDate, param.Min_LeadTime, param.Max_LeadTime);
      order.SetAttributeValue("ExecutionDate", SEPAPainMessage.ExecutionDate.ToString("yyyy-MM-dd"));
      SEPAPainMessage.Write(order);
      Responses.Add(new BACOrderIdResponse { OrderID = OrderID });
      Answer(10, "Die Änderung des terminierten Auftrags wurde entgegengenommen.");
    }
  }

  public class CancelPostdatedSEPASingRemitt : BACTransactionBase
  {
    public CancelPostdatedSEPASingRemitt(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public string OrderID { internal get; set; }
    internal override string Code { get { return "HKCSL"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      PaymentBank.FindOrder(account, "ScheduledOrder", OrderID).Remove();
      Answer(20, "Der terminierte Auftrag wurde gelöscht.");
    }
  }

  public class OutstandingPostdatedSEPASingRemitt : BACJob<OutstandingPostdatedSEPASingRemitt.Response>
  {
    public OutstandingPostdatedSEPASingRemitt(BACAccount account) : base(account)
    {
    }

    public BACList<BACSEPADescriptor> SEPAPainMsg_Supported { get; } = new BACList<BACSEPADescriptor>();
    internal override string Code { get { return "HKCSB"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      foreach (XElement order in account.Elements("ScheduledOrder"))
        Responses.Add(new Response { OrderID = (string)order.Attribute("OrderId"), SEPADescriptor = (string)order.Attribute("Descriptor"), SEPAPainMessage = BACSepaMessage.Read(order) });
      if (Responses.Count == 0)
        Answer(3010, "Es liegen keine terminierten Aufträge vor.");
    }

    public class Response
    {
      public string OrderID { get; internal set; }
      public string SEPADescriptor { get; internal set; }
      public BACSepaMessage SEPAPainMessage { get; internal set; }
    }
  }

  public class SetupSEPAStandingOrder : BACJob<BACOrderIdResponse>
  {
    public SetupSEPAStandingOrder(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public BACStandingOrderDetails StandingOrder_Details { get; } = new BACStandingOrderDetails();
    public string SEPADescriptor { get { return SEPAPainMessage.Descriptor; } }
    internal override string Code { get { return "HKCDE"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      PaymentBank.Check(bank, account, SEPAPainMessage);
      BACStandingOrderParam param = new Parameter(PaymentBank.Segment(bank, Parameter.HBCICode)).Param;
      string orderId = PaymentBank.NewOrderId(bank, "DA");
      XElement order = new XElement("StandingOrder", new XAttribute("OrderId", orderId));
      StandingOrderBank.Write(order, SEPAPainMessage, StandingOrder_Details, param);
      PaymentBank.LeadTime(SimBank.Date(order, "FirstDate"), param.Min_LeadTime, param.Max_LeadTime);
      account.Add(order);
      Responses.Add(new BACOrderIdResponse { OrderID = orderId });
      Answer(10, "Der Dauerauftrag wurde entgegengenommen.");
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HICDES";

      public Parameter(BACSegment segment)
      {
        Param = new BACStandingOrderParam(segment);
      }

      public BACStandingOrderParam Param { get; private set; }
    }
  }

  public class ModifySEPAStandingOrder : BACJob<BACOrderIdResponse>
  {
    public ModifySEPAStandingOrder(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public BACStandingOrderDetails StandingOrder_Details { get; } = new BACStandingOrderDetails();
    public string OrderID { get; set; }
    public string SEPADescriptor { get { return SEPAPainMessage.Descriptor; } }
    internal override string Code { get { return "HKCDN"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      PaymentBank.Check(bank, account, SEPAPainMessage);
      XElement order = PaymentBank.FindOrder(account, "StandingOrder", OrderID);
      BACStandingOrderModifyParam param = new Parameter(PaymentBank.Segment(bank, Parameter.HBCICode)).Param;
      XElement changed = new XElement(order);
      StandingOrderBank.Write(changed, SEPAPainMessage, StandingOrder_Details, param);
      var rules = new[]
      {
        Tuple.Create("Amount", param.Amt_Modifiable), Tuple.Create("ExecDay", param.ExecDay_Modifiable), Tuple.Create("FirstDate", param.First_ScheduledDate_Mod),
        Tuple.Create("LastDate", param.LastScheduledDate_Modif), Tuple.Create("Iban", param.PayeeAcct_Modifiable), Tuple.Create("Name", param.PayeeName_Modifiable),
        Tuple.Create("Purpose", param.PaymtPurpose_Modifiable), Tuple.Create("PeriodLen", param.PeriodLen_Modifiable), Tuple.Create("TimeUnit", param.PeriodLen_Modifiable)
      };
      foreach (var rule in rules.Where(r => r.Item2 == false && (string)order.Attribute(r.Item1) != (string)changed.Attribute(r.Item1)))
        throw new BankRefusal(9010, "Die Angabe " + rule.Item1 + " des Dauerauftrags darf nicht geändert werden.");
      if ((string)order.Attribute("FirstDate") != (string)changed.Attribute("FirstDate"))
        PaymentBank.LeadTime(SimBank.Date(changed, "FirstDate"), param.Min_LeadTime, param.Max_LeadTime);
      order.ReplaceAttributes(changed.Attributes());
      Responses.Add(new BACOrderIdResponse { OrderID = OrderID });
      Answer(10, "Die Änderung des Dauerauftrags wurde entgegengenommen.");
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HICDNS";

      public Parameter(BACSegment segment)
      {
        Param = new BACStandingOrderModifyParam(segment);
      }

      public BACStandingOrderModifyParam Param { get; private set; }
    }
  }

  public class CancelSEPAStandingOrder : BACTransactionBase
  {
    public CancelSEPAStandingOrder(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public BACStandingOrderDetails StandingOrder_Details { get; } = new BACStandingOrderDetails();
    public string OrderID { internal get; set; }
    internal override string Code { get { return "HKCDL"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      PaymentBank.FindOrder(account, "StandingOrder", OrderID).Remove();
      Answer(20, "Der Dauerauftrag wurde gelöscht.");
    }
  }

  public class AllSEPAStandingOrders : BACJob<AllSEPAStandingOrders.Response>
  {
    public AllSEPAStandingOrders(BACAccount account) : base(account)
    {
    }

    public BACList<BACSEPADescriptor> SEPAPainMsg_Supported { get; } = new BACList<BACSEPADescriptor>();
    internal override string Code { get { return "HKCDB"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      foreach (XElement order in account.Elements("StandingOrder"))
        Responses.Add(new Response
        {
          OrderID = (string)order.Attribute("OrderId"),
          SEPADescriptor = (string)order.Attribute("Descriptor"),
          SEPAPainMessage = BACSepaMessage.Read(order),
          StandingOrder_Details = new BACStandingOrderDetails
          {
            Execute_FirstTimeOn = (string)order.Attribute("FirstDate"), LastScheduledDate = (string)order.Attribute("LastDate"),
            TimeUnit = (string)order.Attribute("TimeUnit"), PeriodLen = (int?)order.Attribute("PeriodLen"), ExecDay = (int?)order.Attribute("ExecDay")
          }
        });
      if (Responses.Count == 0)
        Answer(3010, "Es liegen keine Daueraufträge vor.");
    }

    public class Response
    {
      public string OrderID { get; internal set; }
      public string SEPADescriptor { get; internal set; }
      public BACStandingOrderDetails StandingOrder_Details { get; internal set; }
      public BACSepaMessage SEPAPainMessage { get; internal set; }
    }
  }
}
