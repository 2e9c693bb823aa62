// Stand-in for the DDBAC banking component, which is not available here:
// the electronic statement jobs (statement lists, MT940/PDF statements, credit card statements, receipts)
// and the simulated bank's answers to them from the account's Statement elements.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DDBAC.Net.FinTS
{
  public class AcctStatementList : BACJob<AcctStatementList.Response>
  {
    public AcctStatementList(BACAccount account) : base(account)
    {
    }

    internal override string Code { get { return "HKKAU"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Response
    {
      public int? Year { get; internal set; }
      public int? AcctStatementNo { get; internal set; }
      public bool? RequestPossible { get; internal set; }
      public DateTime? Date { get; internal set; }
      public DateTime? Time { get; internal set; }
      public BACSegment ResponseSegment { get; internal set; }
    }
  }

  public class DKKAU : BACJob<DKKAU.Response>
  {
    public DKKAU(BACAccount account) : base(account)
    {
    }

    public string Kreditkartennummer { get; set; }

    internal override string Code { get { return "DKKAU"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Response
    {
      public IEnumerable<__Abrechnungsinformation> Abrechnungsinformation { get; internal set; }

      public class __Abrechnungsinformation
      {
        public string Abrechnungsdatum { get; internal set; }
        public string Abrechnungskennzeichen { get; internal set; }
        public string AbrechnungsbetragSollHabenKennzeichen { get; internal set; }
        public bool? AbrechnungBereitsAbgerufen { get; internal set; }
        public decimal? AbrechnungsbetragWert { get; internal set; }
      }
    }
  }

  public class AcctStatement : BACJob<AcctStatement.Response>
  {
    public AcctStatement(BACAccount account) : base(account)
    {
    }

    public int? AcctStatement_Format { get; set; }
    public int? AcctStatementNo { get; set; }
    public int? Year { get; set; }

    internal override string Code { get { return "HKEKA"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public const string HBCICode = "HIEKAS";

      public Parameter(BACSegment segment)
      {
        AcctStatement_Param = new Data
        {
          AcctStatementNo_Allowed = segment.Bool("AcctStatementNo_Allowed"),
          ReceiptRequired = segment.Bool("ReceiptRequired"),
          Supported_StatementFormats = (segment.Str("Supported_StatementFormats") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
        };
      }

      public Data AcctStatement_Param { get; private set; }

      public class Data
      {
        public bool? AcctStatementNo_Allowed { get; internal set; }
        public bool? ReceiptRequired { get; internal set; }
        public IEnumerable<string> Supported_StatementFormats { get; internal set; }
      }
    }

    public class Response
    {
      public string BookedTrans { get; internal set; }
      public int? AcctStatement_Format { get; internal set; }
      public string AdvertisingCopy { get; internal set; }
      public string Info_AcctClosing { get; internal set; }
      public string Info_ClientCond { get; internal set; }
      public string ReceiptCode { get; internal set; }
      public BACPeriod Statement_Period { get; internal set; }
      public int? AcctStatementNo { get; internal set; }
      public int? Year { get; internal set; }
    }
  }

  public class AcctStatementPDF : BACJob<AcctStatementPDF.Response>
  {
    public AcctStatementPDF(BACAccount account) : base(account)
    {
    }

    public int? AcctStatementNo { get; set; }
    public int? Year { get; set; }

    internal override string Code { get { return "HKEKP"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public const string HBCICode = "HIEKPS";

      public Parameter(BACSegment segment)
      {
        AcctStatementPDF_Param = new Data { AcctStatementNo_Allowed = segment.Bool("AcctStatementNo_Allowed"), ReceiptRequired = segment.Bool("ReceiptRequired") };
      }

      public Data AcctStatementPDF_Param { get; private set; }

      public class Data
      {
        public bool? AcctStatementNo_Allowed { get; internal set; }
        public bool? ReceiptRequired { get; internal set; }
      }
    }

    public class Response
    {
      public BACPeriod Berichtszeitraum { get; internal set; }
      public int? AcctStatementNo { get; internal set; }
      public int? Year { get; internal set; }
      public BACDataObject BookedTrans { get; internal set; }
      public BACDataObject ReceiptCode { get; internal set; }
    }
  }

  public class DKKKA : BACJob<DKKKA.Response>
  {
    public DKKKA(BACAccount account) : base(account)
    {
    }

    public string Kreditkartennummer { get; set; }
    public string Abrechnungskennzeichen { get; set; }

    internal override string Code { get { return "DKKKA"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }

    public class Parameter
    {
      public const string HBCICode = "DIKKAS";

      public Parameter(BACSegment segment)
      {
        Param = new Data { QuittierungBenoetigt = segment.Bool("QuittierungBenoetigt") };
      }

      public Data Param { get; private set; }

      public class Data
      {
        public bool? QuittierungBenoetigt { get; internal set; }
      }
    }

    public class Response
    {
      public BACSaldo Anfangssaldo { get; internal set; }
      public BACSaldo Abrechnungssaldo { get; internal set; }
      public string Kreditkartenabrechnung { get; internal set; }
      public string Quittungscode { get; internal set; }
    }
  }

  public class Receipt : BACTransactionBase
  {
    public Receipt(BACAccount account) : base(account)
    {
    }

    public string ReferencingOrder { get; set; }
    public byte[] ReferencingOrderBin { get; set; }

    internal override string Code { get { return "HKQTG"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      throw new BankRefusal(9999, "nicht simuliert");
    }
  }
}
