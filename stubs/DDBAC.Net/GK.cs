// Stand-in for the DDBAC banking component, which is not available here:
// the GeldKarte reader (GKReader, GKTransaction, GKTransactionType), reading the card described in Chipdrive.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DDBAC.Net.CardTerminal;

namespace DDBAC.Net.GK
{
  public enum GKTransactionType { Payment = 0, Reversal = 1, LoadPurse = 2, UnloadPurse = 3 }

  public class GKReader
  {
    public string BankCode { get; private set; }
    public string BalanceRecord { get; private set; }
    public string CardIdRecord { get; private set; }
    public string CardNumber { get; private set; }
    public string Currency { get; private set; }
    public string PurseAccountID { get; private set; }
    public string PurseRecord { get; private set; }
    public decimal Balance { get; private set; }
    public decimal MaxAmount { get; private set; }
    public decimal MaxTransactionAmount { get; private set; }
    public int CardVersion { get; private set; }
    public int CardType { get; private set; }
    public int LastSequenceNumberCharge { get; private set; }
    public int LastSequenceNumberPayment { get; private set; }
    public DateTime EffectiveDate { get; private set; }
    public DateTime ExpiryDate { get; private set; }
    public IEnumerable<GKTransaction> Transactions { get; private set; } = new GKTransaction[0];

    /// <summary>Reads the GeldKarte in the reader of Chipdrive.xml.</summary>
    public void Select()
    {
      // This stub fills the card data from the GeldKarte element of the reader that
      // Manager.LoadReader returns. Missing attributes fall back to 0, null or DateTime.MinValue.
      // DDBAC's GKReader reads these values from the chip of a card in a terminal.
      XElement reader = Manager.LoadReader();
      if (reader == null)
        throw new BACException("Kein Chipkartenleser gefunden.");
      XElement card = reader.Element("GeldKarte");
      if (card == null)
        throw new BACException("Keine Karte im Chipkartenleser.");
      BankCode = (string)card.Attribute("BankCode");
      BalanceRecord = (string)card.Attribute("BalanceRecord");
      CardIdRecord = (string)card.Attribute("CardIdRecord");
      CardNumber = (string)card.Attribute("CardNumber");
      Currency = (string)card.Attribute("Currency");
      PurseAccountID = (string)card.Attribute("PurseAccountID");
      PurseRecord = (string)card.Attribute("PurseRecord");
      Balance = (decimal?)card.Attribute("Balance") ?? 0;
      MaxAmount = (decimal?)card.Attribute("MaxAmount") ?? 0;
      MaxTransactionAmount = (decimal?)card.Attribute("MaxTransactionAmount") ?? 0;
      CardVersion = (int?)card.Attribute("CardVersion") ?? 0;
      CardType = (int?)card.Attribute("CardType") ?? 0;
      LastSequenceNumberCharge = (int?)card.Attribute("LastSequenceNumberCharge") ?? 0;
      LastSequenceNumberPayment = (int?)card.Attribute("LastSequenceNumberPayment") ?? 0;
      EffectiveDate = (DateTime?)card.Attribute("EffectiveDate") ?? DateTime.MinValue;
      ExpiryDate = (DateTime?)card.Attribute("ExpiryDate") ?? DateTime.MinValue;
      Transactions = card.Elements("Transaction").Select(t => new GKTransaction(t)).ToList();
      BACConfig.Trace("GeldKarte: card " + CardNumber + " read, balance " + Balance + " " + Currency + ", " + Transactions.Count() + " transactions");
    }
  }

  public class GKTransaction
  {
    internal GKTransaction(XElement t)
    {
      Amount = (decimal?)t.Attribute("Amount") ?? 0;
      NewBalance = (decimal?)t.Attribute("NewBalance") ?? 0;
      PeerCardID = (string)t.Attribute("PeerCardID");
      Record = (string)t.Attribute("Record");
      SequenceNumber = (int?)t.Attribute("SequenceNumber") ?? 0;
      TimeStamp = (DateTime?)t.Attribute("TimeStamp") ?? DateTime.MinValue;
      Type = Enum.Parse<GKTransactionType>((string)t.Attribute("Type") ?? "Payment");
    }

    public decimal Amount { get; private set; }
    public decimal NewBalance { get; private set; }
    public string PeerCardID { get; private set; }
    public string Record { get; private set; }
    public int SequenceNumber { get; private set; }
    public DateTime TimeStamp { get; private set; }
    public GKTransactionType Type { get; private set; }
  }
}
