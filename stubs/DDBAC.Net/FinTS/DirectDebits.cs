// Stand-in for the DDBAC banking component, which is not available here:
// the SEPA direct-debit jobs (core and B2B, single and multiple); the simulated bank books the credits
// on the execution date.
using System.Xml.Linq;

namespace DDBAC.Net.FinTS.SEPA
{
  public class BACSingDirDebParam
  {
    internal BACSingDirDebParam(BACSegment segment)
    {
      Min_LeadTime_FRST = segment.Int("Min_LeadTime_FRST");
      Max_LeadTime_FRST = segment.Int("Max_LeadTime_FRST");
      Min_LeadTime_FNAL = segment.Int("Min_LeadTime_FNAL");
      Max_LeadTime_FNAL = segment.Int("Max_LeadTime_FNAL");
      AllowedPurposeCodes = segment.Str("AllowedPurposeCodes");
    }

    public int? Min_LeadTime_FRST { get; private set; }
    public int? Max_LeadTime_FRST { get; private set; }
    public int? Min_LeadTime_FNAL { get; private set; }
    public int? Max_LeadTime_FNAL { get; private set; }
    public string AllowedPurposeCodes { get; private set; }
  }

  public class BACMultDirDebParam
  {
    internal BACMultDirDebParam(BACSegment segment)
    {
      Min_LeadTime_FRSTOOFF = segment.Int("Min_LeadTime_FRSTOOFF");
      Max_LeadTime_FRSTOOFF = segment.Int("Max_LeadTime_FRSTOOFF");
      Min_LeadTime_FNALRCUR = segment.Int("Min_LeadTime_FNALRCUR");
      Max_LeadTime_FNALRCUR = segment.Int("Max_LeadTime_FNALRCUR");
      TotalsField_Required = segment.Bool("TotalsField_Required");
      AllowedPurposeCodes = segment.Str("AllowedPurposeCodes");
    }

    public int? Min_LeadTime_FRSTOOFF { get; private set; }
    public int? Max_LeadTime_FRSTOOFF { get; private set; }
    public int? Min_LeadTime_FNALRCUR { get; private set; }
    public int? Max_LeadTime_FNALRCUR { get; private set; }
    public bool? TotalsField_Required { get; private set; }
    public string AllowedPurposeCodes { get; private set; }
  }

  public class SubmitPostdatedSEPASingDirDeb : BACTransactionBase
  {
    public SubmitPostdatedSEPASingDirDeb(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    internal override string Code { get { return "HKDSE"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HIDSES";

      public Parameter(BACSegment segment)
      {
        SubmitPostdatedSEPADirDebParam = new BACSingDirDebParam(segment);
      }

      public BACSingDirDebParam SubmitPostdatedSEPADirDebParam { get; private set; }
    }
  }

  public class SubmitPostdatedSEPAB2BSingDirDeb : BACTransactionBase
  {
    public SubmitPostdatedSEPAB2BSingDirDeb(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    internal override string Code { get { return "HKBSE"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HIBSES";

      public Parameter(BACSegment segment)
      {
        SubmitPostdatedSEPAB2BSingDirDeb_Param = new BACSingDirDebParam(segment);
      }

      public BACSingDirDebParam SubmitPostdatedSEPAB2BSingDirDeb_Param { get; private set; }
    }
  }

  public class SubmitPostdatedSEPAMultDirDeb : BACTransactionBase
  {
    public SubmitPostdatedSEPAMultDirDeb(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public bool SingBooking_Desired { internal get; set; }
    public BACAmount TotalsField { get; } = new BACAmount();
    internal override string Code { get { return "HKDME"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HIDMES";

      public Parameter(BACSegment segment)
      {
        SubmitPostdatedSEPAMultDirDeb_Param = new BACMultDirDebParam(segment);
      }

      public BACMultDirDebParam SubmitPostdatedSEPAMultDirDeb_Param { get; private set; }
    }
  }

  public class SubmitPostdatedSEPAB2BMultDirDeb : BACTransactionBase
  {
    public SubmitPostdatedSEPAB2BMultDirDeb(BACAccount account) : base(account)
    {
    }

    public BACSepaMessage SEPAPainMessage { get; } = new BACSepaMessage();
    public bool SingBooking_Desired { internal get; set; }
    public BACAmount TotalsField { get; } = new BACAmount();
    internal override string Code { get { return "HKBME"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public static readonly string HBCICode = "HIBMES";

      public Parameter(BACSegment segment)
      {
        SubmitPostdatedSEPAMultDirDeb_Param = new BACMultDirDebParam(segment);
      }

      public BACMultDirDebParam SubmitPostdatedSEPAMultDirDeb_Param { get; private set; }
    }
  }
}
