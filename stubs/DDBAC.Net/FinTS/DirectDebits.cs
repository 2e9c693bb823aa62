// Stand-in for the DDBAC banking component, which is not available here:
// the SEPA direct-debit jobs (core and B2B, single and multiple); the simulated bank books the credits
// on the execution date.
using System.Xml.Linq;
using DDBAC.Net.FinTS;

namespace DDBAC.Net.FinTS.SEPA
{
  /// <summary>What the simulated bank does with direct debits.</summary>
  internal static class DirectDebitBank
  {
    /// <summary>Checks a direct-debit message (lead time of its sequence type, totals field when given) and books its credits on the execution date: one per order, or one of the total for a batch booking.</summary>
    internal static void Submit(BACTransactionBase job, SimBank bank, XElement account, BACSepaMessage message, int?[] leadTime, BACAmount totals, bool batch, bool b2b)
    {
      // This stub checks the lead time and totals and books the debits itself against the
      // simulated bank's XML. With the real DDBAC library the job goes to the bank's FinTS server,
      // which makes its own checks and bookings.
      PaymentBank.Check(bank, account, message);
      PaymentBank.LeadTime(message.ExecutionDate, leadTime[0], leadTime[1]);
      if (totals != null && totals.Value != message.Total)
        throw new BankRefusal(9010, "Das Summenfeld stimmt nicht mit der Summe der Lastschriften (" + message.Total + " EUR) überein.");
      string text = b2b ? "SEPA-Firmenlastschrift" : "SEPA-Basislastschrift";
      if (batch && message.Orders.Count > 1)
        PaymentBank.Book(account, message.ExecutionDate, message.Total, null, null, "SEPA-Sammeleinzug mit " + message.Orders.Count + " Lastschriften", "192", text);
      else
        foreach (BACSepaOrder order in message.Orders)
        {
          XElement booking = PaymentBank.Book(account, message.ExecutionDate, order.Amount, order.Name, order.ToAccount.IBAN, order.Purpose, b2b ? "174" : "171", text);
          booking.SetAttributeValue("Bic", order.ToAccount.BIC);
          booking.SetAttributeValue("EndToEndId", order.EndToEndId);
          booking.SetAttributeValue("MandateId", order.MandateId);
          booking.SetAttributeValue("CreditorId", order.CreditorId);
        }
      // The answer code 10 and its text are fixed here. With the real library, answer codes and
      // texts come from the bank's response.
      job.Answer(10, "Die Lastschrift wurde zum " + message.ExecutionDate.ToString("dd.MM.yyyy") + " entgegengenommen.");
    }
  }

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

    internal int?[] LeadTime(string dirDebType)
    {
      return dirDebType == "FRST" || dirDebType == "OOFF" ? new[] { Min_LeadTime_FRST, Max_LeadTime_FRST } : new[] { Min_LeadTime_FNAL, Max_LeadTime_FNAL };
    }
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

    internal int?[] LeadTime(string dirDebType)
    {
      return dirDebType == "FRST" || dirDebType == "OOFF" ? new[] { Min_LeadTime_FRSTOOFF, Max_LeadTime_FRSTOOFF } : new[] { Min_LeadTime_FNALRCUR, Max_LeadTime_FNALRCUR };
    }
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
      BACSingDirDebParam param = new Parameter(PaymentBank.Segment(bank, Parameter.HBCICode)).SubmitPostdatedSEPADirDebParam;
      DirectDebitBank.Submit(this, bank, account, SEPAPainMessage, param.LeadTime(SEPAPainMessage.DirDebType), null, false, false);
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
      BACSingDirDebParam param = new Parameter(PaymentBank.Segment(bank, Parameter.HBCICode)).SubmitPostdatedSEPAB2BSingDirDeb_Param;
      DirectDebitBank.Submit(this, bank, account, SEPAPainMessage, param.LeadTime(SEPAPainMessage.DirDebType), null, false, true);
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
      BACMultDirDebParam param = new Parameter(PaymentBank.Segment(bank, Parameter.HBCICode)).SubmitPostdatedSEPAMultDirDeb_Param;
      DirectDebitBank.Submit(this, bank, account, SEPAPainMessage, param.LeadTime(SEPAPainMessage.DirDebType), param.TotalsField_Required == true || TotalsField.Value != null ? TotalsField : null, !SingBooking_Desired, false);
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
      BACMultDirDebParam param = new Parameter(PaymentBank.Segment(bank, Parameter.HBCICode)).SubmitPostdatedSEPAMultDirDeb_Param;
      DirectDebitBank.Submit(this, bank, account, SEPAPainMessage, param.LeadTime(SEPAPainMessage.DirDebType), param.TotalsField_Required == true || TotalsField.Value != null ? TotalsField : null, !SingBooking_Desired, true);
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
