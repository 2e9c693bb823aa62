/*
 * Retrieves savings-contract transactions with the DKBUM transaction and turns them into Statement
 * objects plus opening and closing balances. GetOrder builds the request for one index, keeps it
 * in order and keeps fromDate in DateFrom. EvaluateResult reads both back, so it must follow
 * GetOrder. Dates are never sent to the bank: entries booked before DateFrom are folded into the
 * opening balance instead of becoming statements.
 */
using DDBAC.Net;
using DDBAC.Net.FinTS;
using System;

namespace Lannetra.Components.OnlineBanking
{
  internal class RetrieveSavingsContractStatements : RetrieveStatementsBase
  {
    /// <summary>
    /// MinValue means no entry counts as earlier, so every entry becomes a statement until GetOrder
    /// sets a start date.
    /// </summary>
    private DateTime DateFrom = DateTime.MinValue;

    public RetrieveSavingsContractStatements() : base()
    {
    }

    /// <summary>
    /// Throws on a null account. Otherwise the result depends only on whether the bank parameter
    /// data has a DKBUM segment.
    /// </summary>
    internal override bool IsSupported(Account account)
    {
      if (account == null)
        throw new Exception("account should be passed.");

      if (account.BacAccount.FindOptimalBPDSegment(DKBUM.Parameter.HBCICode) == null)
        return false;

      return true;
    }

    internal override bool SupportCustomDate(Account account)
    {
      return false;
    }

    internal override DateTime GetEarliestDate(Account account)
    {
      return DateTime.MinValue;
    }

    /// <summary>
    /// NCBPlus connections make one request, at idx 0. Other connections make two, at idx 0 and 1,
    /// which differ only in Bausparkontoart.
    /// </summary>
    internal override int GetCountOrders(Account account)
    {
      if (account.BacAccount.Contact.ConnectionType == BACBankConnectionType.bctNCBPlus)
        return 1;

      return 2;
    }

    internal override BACTransactionBase GetOrder(int idx, Account account, bool dateRange, DateTime fromDate, DateTime toDate)
    {
      if (!IsSupported(account))
        throw new Exception("Der Geschäftsvorfall Kreditkarte Umsatzabholung wird von Ihrer Bank nicht unterstützt.");

      // Pass the dateFrom to the object accross function scope.
      DateFrom = fromDate;

      DKBUM dkbBE = new DKBUM(account.BacAccount);
      dkbBE.Vertragsnummer = account.Accountnumber;
      // Example: on an NCBPlus connection with account type 72, idx 0 sends "2"; types outside 71
      // to 73 send "1". On other connections, idx 0 sends "1" and idx 1 sends "3".
      int iAccType = 1;

      if (idx == 0)
      {
        if (account.BacAccount.Contact.ConnectionType == BACBankConnectionType.bctNCBPlus)
        {
          if (account.BacAccount.AccountType >= 71 && account.BacAccount.AccountType <= 73)
            iAccType = account.BacAccount.AccountType - 70;
        }
        else
          iAccType = 1;
      }
      else if (idx == 1)
        iAccType = 3;

      dkbBE.Bausparkontoart = iAccType.ToString();
      dkbBE.InsertOrderingAccount(account.BacAccount);
      order = dkbBE;
      return dkbBE;
    }

    /// <summary>
    /// With no response, returns false and leaves HasBalanceInfo false. With a response, it always
    /// returns true.
    /// </summary>
    internal override bool EvaluateResult()
    {
      bool ret = false;
      HasBalanceInfo = false;

      DKBUM dkbUM = (DKBUM)order;
      if (dkbUM.getResponse != null)
      {
        HasBalanceInfo = true;

        // Taken only while still zero, so across several responses the first non-zero opening
        // balance is kept. A "D" indicator turns the amount negative.
        if (OpeningBalanceAmount == decimal.Zero)
        {
          if (dkbUM.getResponse.Anfangssaldo.Wert.HasValue)
            OpeningBalanceAmount = dkbUM.getResponse.Anfangssaldo.Wert.Value;
          if (dkbUM.getResponse.Anfangssaldo.SollHabenKennzeichen == "D")
            OpeningBalanceAmount = -OpeningBalanceAmount;
          OpeningBalanceCurrencyCode = dkbUM.getResponse.Anfangssaldo.Waehrung;
          if (!string.IsNullOrEmpty(dkbUM.getResponse.Anfangssaldo.Datum))
            OpeningBalanceDate = Utilities.ParseStringToDate(dkbUM.getResponse.Anfangssaldo.Datum);
        }

        if (ClosingBalanceAmount == decimal.Zero)
        {
          if (dkbUM.getResponse.Schlusssaldo.Wert.HasValue)
            ClosingBalanceAmount = dkbUM.getResponse.Schlusssaldo.Wert.Value;
          if (dkbUM.getResponse.Schlusssaldo.SollHabenKennzeichen == "D")
            ClosingBalanceAmount = -ClosingBalanceAmount;
        }
        // Unlike the amount, the closing currency and date are overwritten by every response.
        ClosingBalanceCurrencyCode = dkbUM.getResponse.Schlusssaldo.Waehrung;
        if (!string.IsNullOrEmpty(dkbUM.getResponse.Schlusssaldo.Datum))
          ClosingBalanceDate = Utilities.ParseStringToDate(dkbUM.getResponse.Schlusssaldo.Datum);

        // UmsatzBausparkonto is used instead of MT940, so these members get default values.
        StatementNumber = "0";
        AccountIdentificationCode = "";

        int count = dkbUM.getResponse.UmsatzBausparkonto.GetLength(0);
        // Walks the array from its upper bound down, so statements are added in reverse array
        // order. The count check skips the loop for an empty array.
        for (int i = dkbUM.getResponse.UmsatzBausparkonto.GetUpperBound(0); count > 0 && i >= dkbUM.getResponse.UmsatzBausparkonto.GetLowerBound(0); i--)
        {
          DKBUM.Response.__UmsatzBausparkonto aLine = (DKBUM.Response.__UmsatzBausparkonto)dkbUM.getResponse.UmsatzBausparkonto.GetValue(i);
          if (!string.IsNullOrEmpty(aLine.Buchungsdatum))
          {
            DateTime entryDate = Utilities.ParseStringToDate(aLine.Buchungsdatum);
            // An entry booked before DateFrom is added to the opening balance with its sign, and
            // OpeningBalanceDate moves to the latest such date. Example: opening 100 and an
            // earlier entry of D 20 give 80. Entries without a booking date always become
            // statements.
            if (DateFrom > entryDate)
            {
              if (OpeningBalanceDate < entryDate)
                OpeningBalanceDate = entryDate;

              decimal amount = aLine.BetragDerBuchung.HasValue ? aLine.BetragDerBuchung.Value : 0m;
              if (aLine.SollHabenKennzeichen == "D")
                amount = -amount;

              OpeningBalanceAmount += amount;
              continue;
            }
          }

          Statement statement = new Statement();
          Statements.Add(statement);
          Assign(statement, aLine);
        }
        ret = true;
      }
      return ret;
    }

    /// <summary>
    /// Signs the amount by the "D" indicator, fixes the rate to 1 and the currency to EUR, and
    /// blanks every SEPA and reference field, since this response line carries none of them.
    /// </summary>
    internal void Assign(Statement statement, DKBUM.Response.__UmsatzBausparkonto aLine)
    {
      statement.Amount = aLine.BetragDerBuchung.HasValue ? aLine.BetragDerBuchung.Value : decimal.Zero;
      if (aLine.SollHabenKennzeichen == "D")
        statement.Amount = -statement.Amount;
      statement.OriginalAmount = statement.Amount;
      statement.Rate = decimal.One;
      statement.CurrencyCode = "EUR";
      if (!string.IsNullOrEmpty(aLine.Wertstellungsdatum))
        statement.ValidityDate = Utilities.ParseStringToDate(aLine.Wertstellungsdatum);
      if (!string.IsNullOrEmpty(aLine.Buchungsdatum))
        statement.EntryDate = Utilities.ParseStringToDate(aLine.Buchungsdatum);
      statement.Memo = aLine.Buchungstext;
      statement.Payee = string.Empty;
      statement.SepaPurpose = string.Empty;
      statement.ContainsSepa = false;
      statement.EndToEndId = string.Empty;
      statement.MandateReference = string.Empty;
      statement.CreditorId = string.Empty;
      statement.DifferentRecipient = string.Empty;
      statement.DifferentOriginator = string.Empty;
      statement.PurposeCode = string.Empty;
      statement.TransactionType = string.Empty;
      statement.CustomerReference = string.Empty;
      statement.InstitutionReference = string.Empty;
      statement.BusinessTransactionCode = 0;
      statement.BusinessTransactionText = string.Empty;
      statement.PrimaNoteNumber = string.Empty;
      statement.IBAN = string.Empty;
      statement.BIC = string.Empty;
      statement.TextKeySupplement = string.Empty;
      statement.StatementNumber = string.Empty;
    }
  }
}
