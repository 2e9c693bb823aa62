// Stand-in for the DDBAC banking component, which is not available here:
// the batch job that runs the fund account retrieval (DKFAF) for a contact's accounts in one dialog
// and reports each account's transaction to a callback.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DDBAC.Net
{
  public enum BACBatchOptions
  {
  }

  public class BACBatchAccount
  {
    internal BACBatchAccount(BACAccount account)
    {
      Account = account;
    }

    public BACAccount Account { get; private set; }
  }

  public class BACBatchTransaction
  {
    public BACStatusSegment StatusSegment { get; internal set; }
    public bool Skipped { get; internal set; }
  }

  public class BACBatchTransactionFundAccounts : BACBatchTransaction
  {
    public IEnumerable<BACBatchFundAccounts> FundAccounts { get; internal set; }
  }

  public class BACBatchFundAccounts
  {
    public decimal? GesamtwertDepotWert { get; internal set; }
    public DateTime? Bestandsdatum { get; internal set; }
    public BACFundPosition Fondsdepotposition { get; internal set; }
  }

  public class BACFundPosition
  {
    public string Gattungsbezeichnung { get; internal set; }
    public string Isin { get; internal set; }
    public string Fondsproduktnummer { get; internal set; }
    public string Fondswaehrung { get; internal set; }
    public DateTime? DatumDerPreisermittlung { get; internal set; }
    public decimal? Devisenkurs { get; internal set; }
    public decimal? ErmittelterRuecknahmepreis { get; internal set; }
    public decimal? Kontenbestand { get; internal set; }
    public decimal? KontenbestandInStueck { get; internal set; }
  }

  public class BACBatchJob
  {
    readonly BACContact contact;

    BACBatchJob(BACContact contact)
    {
      this.contact = contact;
      Accounts = new List<BACBatchAccount>();
      foreach (BACAccount account in contact.AccountData.Accounts)
        Accounts.Add(new BACBatchAccount(account));
    }

    public static BACBatchJob Create(BACContact contact, BACBatchOptions options)
    {
      return new BACBatchJob(contact);
    }

    public BACTicket Ticket { get; set; }
    public List<BACBatchAccount> Accounts { get; private set; }

    public BACMessage Execute(IBACSecurity security, Action<BACBatchTransaction> onTransactionCompleted)
    {
      return new BACMessage(9999, "nicht simuliert");
    }
  }
}
