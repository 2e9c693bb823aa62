// Stand-in for the DDBAC banking component, which is not available here:
// the payment jobs (SEPA transfers, instant transfers and their status, transfers between own accounts,
// prepaid top-up) and what the simulated bank does with them.
using System.Collections.Generic;
using System.Xml.Linq;

namespace DDBAC.Net.FinTS.SEPA
{
  public class SEPASingRemitt : BACTransactionBase
  {
    public SEPASingRemitt(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    internal override string Code { get { return "HKCCS"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }
  }

  public class SEPASingRemittPayeeAcct : BACTransactionBase
  {
    public SEPASingRemittPayeeAcct(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    internal override string Code { get { return "HKCUM"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }
  }

  public class SEPAMultRemitt : BACTransactionBase
  {
    public SEPAMultRemitt(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public bool SingleBooking_Desired { internal get; set; }
    public BACAmount TotalsField { get; } = new BACAmount();
    internal override string Code { get { return "HKCCM"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }
  }

  public class InstantSingRemitt : BACJob<InstantSingRemitt.Response>
  {
    public InstantSingRemitt(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public string SEPADescriptor { get { return SEPAPainMessage.Descriptor; } }
    internal override string Code { get { return "HKIPZ"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Response
    {
      public string OrderID { get; internal set; }
    }
  }
}

namespace DDBAC.Net.FinTS
{
  public class InstantStatus : BACJob<InstantStatus.Response>
  {
    public InstantStatus(BACAccount account) : base(account)
    {
    }

    public string OrderID { internal get; set; }
    public BACList<BACSEPADescriptor> SEPAPainMsg_Supported { get; } = new BACList<BACSEPADescriptor>();
    internal override string Code { get { return "HKIPS"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Response
    {
      public string OrderStatus { get; internal set; }
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HIIPSS";

      public Parameter(BACSegment segment)
      {
        FinDataFmt_Param = new BACInstantStatusParam { MinWaitTime = segment.Int("MinWaitTime") };
      }

      public BACInstantStatusParam FinDataFmt_Param { get; private set; }
    }
  }

  public class BACInstantStatusParam
  {
    public int? MinWaitTime { get; internal set; }
  }

  public class Reclassification : BACTransactionBase
  {
    public Reclassification(BACAccount account) : base(account)
    {
    }

    public string PayeeName_1 { internal get; set; }
    public string PayeeName_2 { internal get; set; }
    public string TextKey { internal get; set; }
    public string TextKeyExt { internal get; set; }
    public BACPayeeAcct PayeeAcct { get; } = new BACPayeeAcct();
    public BACList<BACPaymtPurpose> PaymtPurpose { get; } = new BACList<BACPaymtPurpose>();
    public BACAmount Amount { get; } = new BACAmount();
    internal override string Code { get { return "HKUMB"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HIUMBS";

      public Parameter(BACSegment segment)
      {
        SingRemitt_Param = new BACSingRemittParam
        {
          Supported_TextKeys = (segment.Str("Supported_TextKeys") ?? string.Empty).Split(';', System.StringSplitOptions.RemoveEmptyEntries),
          MaxNo_PaymtPurposeLines = segment.Int("MaxNo_PaymtPurposeLines")
        };
      }

      public BACSingRemittParam SingRemitt_Param { get; private set; }
    }
  }

  public class BACPayeeAcct
  {
    public string AcctNo { internal get; set; }
    public string SubAcctCharacteristic { internal get; set; }
    public string BankCode { internal get; set; }
    public string CountryCode { internal get; set; }
  }

  public class BACPaymtPurpose
  {
    public string PaymtPurposeLine { internal get; set; }
  }

  public class BACSingRemittParam
  {
    public IEnumerable<string> Supported_TextKeys { get; internal set; }
    public int? MaxNo_PaymtPurposeLines { get; internal set; }
  }

  public class PrepaidLoad : BACTransactionBase
  {
    public PrepaidLoad(BACAccount account) : base(account)
    {
    }

    public string PhoneNumber { internal get; set; }
    public int Provider { internal get; set; }
    public BACAmount PrepaidAmount { get; } = new BACAmount();
    internal override string Code { get { return "HKPPD"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HIPPDS";

      public Parameter(BACSegment segment)
      {
        List<__PrepaidLoad_Param> providers = new List<__PrepaidLoad_Param>();
        foreach (XElement p in segment.Element.Elements("PrepaidLoad_Param"))
          providers.Add(new __PrepaidLoad_Param(new BACSegment(p)));
        PrepaidLoad_Param = providers;
      }

      public IEnumerable<__PrepaidLoad_Param> PrepaidLoad_Param { get; private set; }

      public class __PrepaidLoad_Param
      {
        internal __PrepaidLoad_Param(BACSegment p)
        {
          Provider = p.Int("Provider");
          ProviderName = p.Str("ProviderName");
          CardName = p.Str("CardName");
          AmountSelectionAllowed = p.Bool("AmountSelectionAllowed");
          MinPrepaidAmount = p.Int("MinPrepaidAmount");
          MaxPrepaidAmount = p.Int("MaxPrepaidAmount");
          AvailableAmounts = p.Str("AvailableAmounts");
        }

        public int? Provider { get; private set; }
        public string ProviderName { get; private set; }
        public string CardName { get; private set; }
        public bool? AmountSelectionAllowed { get; private set; }
        public int? MinPrepaidAmount { get; private set; }
        public int? MaxPrepaidAmount { get; private set; }
        public string AvailableAmounts { get; private set; }
      }
    }
  }
}
