// Stand-in for the DDBAC banking component, which is not available here:
// the jobs for scheduled (postdated) SEPA transfers and SEPA standing orders, kept by the simulated bank
// as ScheduledOrder and StandingOrder elements of the ordering account.
using System.Xml.Linq;

namespace DDBAC.Net.FinTS.SEPA
{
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
      throw new BankRefusal(9999, "nicht simuliert");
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
      throw new BankRefusal(9999, "nicht simuliert");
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
      throw new BankRefusal(9999, "nicht simuliert");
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
      throw new BankRefusal(9999, "nicht simuliert");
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
      throw new BankRefusal(9999, "nicht simuliert");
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
    public string OrderID { internal get; set; }
    public string SEPADescriptor { get { return SEPAPainMessage.Descriptor; } }
    internal override string Code { get { return "HKCDN"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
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
      throw new BankRefusal(9999, "nicht simuliert");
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
      throw new BankRefusal(9999, "nicht simuliert");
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
