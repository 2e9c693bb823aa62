// Stand-in for the DDBAC banking component, which is not available here:
// the batch job that runs the fund account retrieval (DKFAF) for a contact's accounts in one dialog
// and reports each account's transaction to a callback.
using System;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>Runs the fund account retrieval for each account in one dialog; the result carries every return code.</summary>
    public BACMessage Execute(IBACSecurity security, Action<BACBatchTransaction> onTransactionCompleted)
    {
      using (BACDialog dialog = new BACDialog(contact, null, security, Ticket))
      {
        BACMessage begun = dialog.BeginDialog(BACDialogTypes.BPD_UPP_Query, contact.CustomerID, null);
        if (begun.ResultCode >= 9000)
          return begun;
        List<BACStatusSegmentCode> codes = new List<BACStatusSegmentCode>(begun.Transactions[0].StatusSegment.StatusSegmentCodes);
        foreach (BACBatchAccount batchAccount in Accounts)
        {
          BACBatchTransaction transaction = new BACBatchTransaction { Skipped = true };
          if (batchAccount.Account.AvailableTransactions.Any(t => t.Type == "DKFAF"))
          {
            FundAccountsJob job = new FundAccountsJob(batchAccount.Account);
            BACStatusSegment status = dialog.ExecuteOrder(job).Transactions[0].StatusSegment;
            codes.AddRange(status.StatusSegmentCodes);
            transaction = new BACBatchTransactionFundAccounts { StatusSegment = status, FundAccounts = job.Responses };
          }
          onTransactionCompleted(transaction);
        }
        dialog.EndDialog(null);
        return new BACMessage(codes);
      }
    }
  }

  /// <summary>DKFAF: the account's holdings as fund account positions (value = quantity x redemption price).</summary>
  internal class FundAccountsJob : BACJob<BACBatchFundAccounts>
  {
    internal FundAccountsJob(BACAccount account) : base(account)
    {
    }

    internal override string Code { get { return "DKFAF"; } }

    internal override void Execute(SimBank bank, XElement user, XElement account)
    {
      string currency = (string)account.Attribute("Currency") ?? "EUR";
      List<XElement> holdings = account.Elements("Holding").ToList();
      decimal total = holdings.Sum(h => Value(h));
      foreach (XElement h in holdings)
        Responses.Add(new BACBatchFundAccounts
        {
          GesamtwertDepotWert = total,
          Bestandsdatum = DateTime.Today,
          Fondsdepotposition = new BACFundPosition
          {
            Gattungsbezeichnung = (string)h.Attribute("Name"),
            Isin = (string)h.Attribute("Isin"),
            Fondsproduktnummer = (string)h.Attribute("Wkn"),
            Fondswaehrung = (string)h.Attribute("PriceCurrency") ?? currency,
            DatumDerPreisermittlung = h.Attribute("PriceDate") == null ? (DateTime?)null : SimBank.Date(h, "PriceDate"),
            Devisenkurs = h.Attribute("ExchangeRate") == null ? (decimal?)null : SimBank.Decimal(h, "ExchangeRate"),
            ErmittelterRuecknahmepreis = SimBank.Decimal(h, "Price"),
            KontenbestandInStueck = SimBank.Decimal(h, "Quantity"),
            Kontenbestand = Value(h)
          }
        });
    }

    static decimal Value(XElement holding)
    {
      return Math.Round(SimBank.Decimal(holding, "Quantity") * SimBank.Decimal(holding, "Price"), 2);
    }
  }
}
