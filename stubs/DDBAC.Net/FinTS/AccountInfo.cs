// Stand-in for the DDBAC banking component, which is not available here:
// the account information jobs (balance, statements as MT940/MT942 and camt.052, credit card and
// building-savings bookings, portfolio, known payee accounts) and the simulated bank's answers to them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DDBAC.Net.Swift;

namespace DDBAC.Net.FinTS
{
  public class AcctBal : BACJob<AcctBal.Response>
  {
    public AcctBal(BACAccount account) : base(account)
    {
    }

    public bool All_Acct { get; set; }

    internal override string Code { get { return "HKSAL"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public const string HBCICode = "HISALS";
    }

    public class Response
    {
      public BACBalance Current_ValutaBal { get; internal set; }
      public BACBalance IncludingPendingTrans_Bal { get; internal set; }
      public BACAmount Overdraft { get; internal set; }
      public BACAmount AvailableFunds { get; internal set; }
      public BACAmount AlreadyDrawnOn_Amt { get; internal set; }
      public BACAmount OverdraftLim { get; internal set; }
    }
  }

  public class DKKKS : BACJob<DKKKS.Response>
  {
    public DKKKS(BACAccount account) : base(account)
    {
    }

    public string Kreditkartennummer { get; set; }

    internal override string Code { get { return "DKKKS"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public const string HBCICode = "DIKKSS";
    }

    public class Response
    {
      public BACSaldo Aktuellersaldo { get; internal set; }
      public BACSaldo OffeneAutorisierungen { get; internal set; }
    }
  }

  public class AcctMvmtsSpecifiedPeriod : BACJob<AcctMvmtsSpecifiedPeriod.Response>
  {
    public AcctMvmtsSpecifiedPeriod(BACAccount account) : base(account)
    {
    }

    public bool All_Acct { get; set; }
    public DateTime? StartDate { get; set; }

    internal override string Code { get { return "HKKAZ"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public const string HBCICode = "HIKAZS";

      public Parameter(BACSegment segment)
      {
        AcctMvmtsSpecifiedPeriod_Param = new Data { AcctMvmtData_Cutoff = segment.Int("AcctMvmtData_Cutoff") };
      }

      public Data AcctMvmtsSpecifiedPeriod_Param { get; private set; }

      public class Data
      {
        public int? AcctMvmtData_Cutoff { get; internal set; }
      }
    }

    public class Response
    {
      public BACSwiftStatement BookedTrans { get; internal set; }
      public BACSwiftInterimTransactionReport NonbookedTrans { get; internal set; }
    }
  }

  public class AcctMvmtsSpecifiedPeriodCamt : BACJob<AcctMvmtsSpecifiedPeriodCamt.Response>
  {
    public AcctMvmtsSpecifiedPeriodCamt(BACAccount account) : base(account)
    {
      CamtDescriptors = new BACList<Descriptor>();
    }

    public BACList<Descriptor> CamtDescriptors { get; private set; }
    public bool All_Acct { get; set; }
    public DateTime? StartDate { get; set; }

    internal override string Code { get { return "HKCAZ"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Descriptor
    {
      public string CamtDescriptor { get; set; }
    }

    public class Parameter
    {
      public const string HBCICode = "HICAZS";

      public Parameter(BACSegment segment)
      {
        AcctMvmtsSpecifiedPeriodCamt = new Data
        {
          AcctMvmtData_Cutoff = segment.Int("AcctMvmtData_Cutoff"),
          Supported_Camt_DataFormats = (segment.Str("Supported_Camt_DataFormats") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
        };
      }

      public Data AcctMvmtsSpecifiedPeriodCamt { get; private set; }

      public class Data
      {
        public int? AcctMvmtData_Cutoff { get; internal set; }
        public string[] Supported_Camt_DataFormats { get; internal set; }
      }
    }

    public class Response
    {
      public BACSwiftStatement BookedTrans { get; internal set; }
      public IEnumerable<__BookedTrans_Camts> BookedTrans_Camts { get; internal set; }
      public BACDataObject NonbookedTrans_Camt { get; internal set; }

      public class __BookedTrans_Camts
      {
        public BACDataObject BookedTrans_Camt { get; internal set; }
      }
    }
  }

  public class DKKKU : BACJob<DKKKU.Response>
  {
    public DKKKU(BACAccount account) : base(account)
    {
    }

    public string Kreditkartennummer { get; set; }
    public DateTime? DatumVon { get; set; }

    internal override string Code { get { return "DKKKU"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public const string HBCICode = "DIKKUS";

      public Parameter(BACSegment segment)
      {
        Param = new Data { ZeitraumMoeglich = segment.Bool("ZeitraumMoeglich"), Speicherzeitraum = segment.Int("Speicherzeitraum") };
      }

      public Data Param { get; private set; }

      public class Data
      {
        public bool? ZeitraumMoeglich { get; internal set; }
        public int? Speicherzeitraum { get; internal set; }
      }
    }

    public class Response
    {
      public BACSaldo Aktuellersaldo { get; internal set; }
      public string VorsAbrechnungsdatum { get; internal set; }
      public __UmsatzKreditkartenkonto[] UmsatzKreditkartenkonto { get; internal set; }

      public class __UmsatzKreditkartenkonto
      {
        public string Wertstellungsdatum { get; internal set; }
        public string Buchungsdatum { get; internal set; }
        public string Belegdatum { get; internal set; }
        public string Abrechnungskennzeichen { get; internal set; }
        public string BuchungsbetragSollHabenKennzeichen { get; internal set; }
        public string OriginalbetragWaehrung { get; internal set; }
        public string TransaktionGrundtextEins { get; internal set; }
        public string TransaktionGrundtextZwei { get; internal set; }
        public string TransaktionGrundtextDrei { get; internal set; }
        public string TransaktionGrundtextVier { get; internal set; }
        public string TransaktionZusatzEins { get; internal set; }
        public string UmsatzVon { get; internal set; }
        public bool? Umsatzabgerechnet { get; internal set; }
        public decimal? BuchungsbetragWert { get; internal set; }
        public decimal? OriginalbetragWert { get; internal set; }
        public decimal? Umrechnungskurs { get; internal set; }
      }
    }
  }

  public class DKBUM : BACJob<DKBUM.Response>
  {
    public DKBUM(BACAccount account) : base(account)
    {
    }

    public string Vertragsnummer { get; set; }
    public string Bausparkontoart { get; set; }

    internal override string Code { get { return "DKBUM"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public const string HBCICode = "DIBUMS";
    }

    public class Response
    {
      public BACSaldo Anfangssaldo { get; internal set; }
      public BACSaldo Schlusssaldo { get; internal set; }
      public __UmsatzBausparkonto[] UmsatzBausparkonto { get; internal set; }

      public class __UmsatzBausparkonto
      {
        public string Buchungsdatum { get; internal set; }
        public string Wertstellungsdatum { get; internal set; }
        public string SollHabenKennzeichen { get; internal set; }
        public string Buchungstext { get; internal set; }
        public decimal? BetragDerBuchung { get; internal set; }
      }
    }
  }

  public class PortfList : BACJob<PortfList.Response>
  {
    public PortfList(BACAccount account) : base(account)
    {
    }

    internal override string Code { get { return "HKWPD"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Response
    {
      public BACSwiftStatementOfHoldings PortfSecurities_List { get; internal set; }
    }
  }
}

namespace DDBAC.Net.FinTS.SEPA
{
  public class ExistentPayeeAcct : BACJob<ExistentPayeeAcct.Response>
  {
    public ExistentPayeeAcct(BACAccount account) : base(account)
    {
    }

    internal override string Code { get { return "HKCUB"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Response
    {
      public IEnumerable<__AcctEntries> AcctEntries { get; internal set; }

      public class __AcctEntries
      {
        public string IBAN { get; internal set; }
        public string AcctName { get; internal set; }
        public string PayeeName_1 { get; internal set; }
        public string PayeeName_2 { get; internal set; }
        public string BIC { get; internal set; }
      }
    }
  }
}
