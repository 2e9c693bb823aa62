/*
 * Fetches credit card transactions through the FinTS library's DKKKU job and maps them to
 * Statement objects. GetParameter reads the bank's parameter segment once and caches it for
 * SupportCustomDate and GetEarliestDate. GetOrder builds the job for the card number and stores it
 * in the inherited order field. EvaluateResult reads that job's response, sets balances from the
 * current balance and walks the transaction lines oldest first. It passes each line to Assign and
 * sorts the result into booked or non-booked statements. Assign maps one line and clears all
 * SEPA-related fields.
 */
using System;

using DDBAC.Net;
using DDBAC.Net.FinTS;
using static DDBAC.Net.FinTS.DKKKU;

using Lannetra.Components.OnlineBanking;

namespace Lannetra.Components.OnlineBanking
{
  internal class RetrieveCreditCardStatements : RetrieveStatementsBase
  {
    /// <summary>
    /// Cached by GetParameter on first use. Once set, it is returned for any account passed later.
    /// </summary>
    DKKKU.Parameter Parameter;
    internal override bool IsSupported(Account account)
    {
      if (account == null)
        throw new Exception("account should be passed.");

      if (account.BacAccount.FindOptimalBPDSegment(DKKKU.Parameter.HBCICode) == null)
        return false;  /* Kreditkarten-Umsatzabholung wird nicht unterstützt */

      return true;
    }    

    /// <summary>
    /// Erlaubt die Anwendung die Daten ab eine bestimmte Startdatum zu holen.
    /// </summary>
    internal override bool SupportCustomDate(Account account)
    {
      DKKKU.Parameter Param = GetParameter(account);
      // A custom date is offered only when the bank explicitly sets ZeitraumMoeglich to true. A
      // missing value counts as not possible.
      if (Param.Param.ZeitraumMoeglich.HasValue)
      {
        if (Param.Param.ZeitraumMoeglich.Value)
          return true;
      }

      return false;
    }

    private DKKKU.Parameter GetParameter(Account account)
    {
      if (Parameter != null)
        return Parameter;
      /* Get the limitil indications from BPD */
      BACSegment pSegment = account.BacAccount.FindOptimalBPDSegment(DKKKU.Parameter.HBCICode);

      if (pSegment == null)
        throw new Exception("Der Geschäftsvorfall Kreditkarte Umsatzabholung wird von Ihrer Bank nicht unterstützt.");

      Parameter = new DKKKU.Parameter(pSegment);
      return Parameter;
    }

    internal override DateTime GetEarliestDate(Account account)
    {
      DateTime earliest = DateTime.Today;
 
      DKKKU.Parameter Param = GetParameter(account);

      // Defaults to 60 days back. Example: with ZeitraumMoeglich true and Speicherzeitraum 180,
      // the result is today minus 180 days. Otherwise it stays today minus 60.
      earliest = DateTime.Today.Subtract(new TimeSpan(60,0,0,0));
      if (Param.Param.ZeitraumMoeglich.HasValue)
      {
        if (Param.Param.ZeitraumMoeglich.Value)
        {
          if (Param.Param.Speicherzeitraum.HasValue)
            earliest = DateTime.Today.Subtract(new TimeSpan(Param.Param.Speicherzeitraum.Value, 0, 0, 0));
        }
      }

      return earliest;
    }

    internal override BACTransactionBase GetOrder(int idx, Account account, bool dateRange, DateTime fromDate, DateTime toDate)
    {
      // Goes through IsSupported, so a null account throws there.
      if (!IsSupported(account))
        throw new Exception("Der Geschäftsvorfall Kreditkarte Umsatzabholung wird von Ihrer Bank nicht unterstützt.");

      BACTransactionBase order = new DKKKU(account.BacAccount);

      /* Eigenen Sender-Account im HBCI-Auftrag ergänzen, um die zulässigen Ausführenden-Accounts in der HIKAZ zu bestimmen. */
      order.InsertOrderingAccount(account.BacAccount);

      ((DKKKU)order).Kreditkartennummer = account.BacAccount.AccountNumber;

      // Only a start date is sent. toDate is not used for this job.
      if (dateRange)
        ((DKKKU)order).DatumVon = fromDate;

      this.order = order;

      return order;
    }

    internal override bool EvaluateResult()
    {
      bool retVal = false;

      HasBalanceInfo = false;

      DKKKU umsatzKredit = (DKKKU)order;

      if (umsatzKredit.getResponse != null)
      {
        HasBalanceInfo = true;
        // No opening balance amount is taken from the response, so it is fixed at 0 with the
        // current balance's currency.
        OpeningBalanceAmount = 0;
        OpeningBalanceCurrencyCode = umsatzKredit.getResponse.Aktuellersaldo.Waehrung; ;
        if (!string.IsNullOrEmpty(umsatzKredit.getResponse.VorsAbrechnungsdatum))
          OpeningBalanceDate = Utilities.ParseStringToDate(umsatzKredit.getResponse.VorsAbrechnungsdatum);
        if (umsatzKredit.getResponse.Aktuellersaldo.Wert != null)
        {
          ClosingBalanceAmount = umsatzKredit.getResponse.Aktuellersaldo.Wert.Value;
          // "D" marks a debit balance, stored as a negative amount.
          if (umsatzKredit.getResponse.Aktuellersaldo.SollHabenKennzeichen == "D")
            ClosingBalanceAmount = Decimal.Negate(ClosingBalanceAmount);
          TotalClosingBalanceAmount = ClosingBalanceAmount;
        }
        ClosingBalanceCurrencyCode = umsatzKredit.getResponse.Aktuellersaldo.Waehrung;
        if (!string.IsNullOrEmpty(umsatzKredit.getResponse.Aktuellersaldo.Datum))
          ClosingBalanceDate = Utilities.ParseStringToDate(umsatzKredit.getResponse.Aktuellersaldo.Datum);
        StatementNumber = "0";
        AccountIdentificationCode = "";

        // GetLowerBound and GetUpperBound are used because the lines come as an Array whose lower
        // bound is not assumed to be 0.
        if (umsatzKredit.getResponse.UmsatzKreditkartenkonto.GetLength(0) > 0)
        {
          int countidx = umsatzKredit.getResponse.UmsatzKreditkartenkonto.GetLowerBound(0);
          int countto = umsatzKredit.getResponse.UmsatzKreditkartenkonto.GetUpperBound(0);
          Response.__UmsatzKreditkartenkonto firstLine = ((Response.__UmsatzKreditkartenkonto)(umsatzKredit.getResponse.UmsatzKreditkartenkonto.GetValue(countidx)));
          Response.__UmsatzKreditkartenkonto lastLine = ((Response.__UmsatzKreditkartenkonto)(umsatzKredit.getResponse.UmsatzKreditkartenkonto.GetValue(countto)));

          // Decides whether the lines arrive newest first. Value dates are compared first, then
          // booking dates. Equal dates or missing dates count as reversed. Example: first value
          // date later than the last means the loop runs from the upper bound down, so statements
          // are added oldest first.
          bool reversedSequence = true;
          if (!string.IsNullOrEmpty(firstLine.Wertstellungsdatum) && !string.IsNullOrEmpty(lastLine.Wertstellungsdatum))
          {
            DateTime firstValueDate = Utilities.ParseStringToDate(firstLine.Wertstellungsdatum);
            DateTime lastValueDate = Utilities.ParseStringToDate(lastLine.Wertstellungsdatum);
            reversedSequence = (firstValueDate.CompareTo(lastValueDate) >= 0);
          }
          else if (!string.IsNullOrEmpty(firstLine.Buchungsdatum) && !string.IsNullOrEmpty(lastLine.Buchungsdatum))
          {
            DateTime firstEntryDate = Utilities.ParseStringToDate(firstLine.Buchungsdatum);
            DateTime lastEntryDate = Utilities.ParseStringToDate(lastLine.Buchungsdatum);
            reversedSequence = (firstEntryDate.CompareTo(lastEntryDate) >= 0);
          }

          int countstart = reversedSequence ? countto : countidx;
          int countdelta = reversedSequence ? -1 : +1;
          int countfinish = reversedSequence ? countidx : countto;

          for (int runidx = countstart; reversedSequence ? runidx >= countfinish : runidx <= countfinish; runidx += countdelta)
          {
            DDBAC.Net.FinTS.DKKKU.Response.__UmsatzKreditkartenkonto aLine = ((Response.__UmsatzKreditkartenkonto)(umsatzKredit.getResponse.UmsatzKreditkartenkonto.GetValue(runidx)));

            Statement statement = new Statement();

            Assign(statement, aLine);

            // A line is non-booked when Umsatzabgerechnet is explicitly false. A parseable
            // Abrechnungskennzeichen date overrides this: a date after today means non-booked, and
            // today or earlier means booked.
            bool isNonBookedStatement = aLine.Umsatzabgerechnet.HasValue && !aLine.Umsatzabgerechnet.Value;
            if (!string.IsNullOrEmpty(aLine.Abrechnungskennzeichen))
            {
              DateTime statementDate = Utilities.ParseStringToDate(aLine.Abrechnungskennzeichen);
              if (statementDate != DateTime.MinValue)
                isNonBookedStatement = (statementDate > DateTime.Today);
            }

            if (isNonBookedStatement)
            {
              NonBookedStatements.Add(statement);
              // Whether a non-booked amount is subtracted from ClosingBalanceAmount depends on the
              // security media type and the contact's bank code. TotalClosingBalanceAmount keeps
              // the value set earlier and is not changed here.
              if (umsatzKredit.ExecutingAccount.Contact.SecurityMediaType != BACSecurityMediaTypes.DDV)
              {
                if (umsatzKredit.ExecutingAccount.Contact.BankCode != "12030000")
                  ClosingBalanceAmount -= statement.Amount;
              }
              else
              {
                if ((umsatzKredit.ExecutingAccount.Contact.BankCode == "10010010")
                 || (umsatzKredit.ExecutingAccount.Contact.BankCode == "31010833")
                 || (umsatzKredit.ExecutingAccount.Contact.BankCode == "99959985"))
                  ClosingBalanceAmount -= statement.Amount;
              }
            }
            else
            {
              Statements.Add(statement);
            }
          }
        }

        retVal = true;
      }

      return retVal;
    }

    internal void Assign(Statement statement, DDBAC.Net.FinTS.DKKKU.Response.__UmsatzKreditkartenkonto aLine)
    {
      // Rate comes from Umrechnungskurs if present, otherwise from the original amount divided by
      // the unsigned booked amount. Example: booked 10.00 and original 11.50 give 1.15. It stays 1
      // when the booked amount is missing or zero.
      statement.Amount = aLine.BuchungsbetragWert.HasValue ? aLine.BuchungsbetragWert.Value : 0;
      statement.Rate = 1;
      if (aLine.Umrechnungskurs.HasValue)
        statement.Rate = aLine.Umrechnungskurs.Value;
      else if (aLine.BuchungsbetragWert.HasValue && aLine.BuchungsbetragWert.Value != 0)
      {
        if (aLine.OriginalbetragWert.HasValue)
          statement.Rate = aLine.OriginalbetragWert.Value / aLine.BuchungsbetragWert.Value;
      }
      if (aLine.BuchungsbetragSollHabenKennzeichen == "D")
        statement.Amount = Decimal.Negate(statement.Amount);
      // When an original amount is given it is stored unsigned, while Amount carries the debit
      // sign. Without one, the signed Amount is copied.
      statement.OriginalAmount = aLine.OriginalbetragWert.HasValue ? aLine.OriginalbetragWert.Value : statement.Amount;
      // The currency is the original amount's currency, not the booked amount's.
      statement.CurrencyCode = aLine.OriginalbetragWaehrung;
      // The value date falls back to the document date when Wertstellungsdatum is empty.
      if (!string.IsNullOrEmpty(aLine.Wertstellungsdatum))
        statement.ValidityDate = Utilities.ParseStringToDate(aLine.Wertstellungsdatum);
      else if (!string.IsNullOrEmpty(aLine.Belegdatum))
        statement.ValidityDate = Utilities.ParseStringToDate(aLine.Belegdatum);
      if (!string.IsNullOrEmpty(aLine.Buchungsdatum))
        statement.EntryDate = Utilities.ParseStringToDate(aLine.Buchungsdatum);
      statement.Memo = aLine.TransaktionGrundtextEins;
      // The text lines are chained, so the third is appended only after a non-blank second, and
      // the fourth only after a non-blank third.
      if (!string.IsNullOrWhiteSpace(aLine.TransaktionGrundtextZwei))
      {
        statement.Memo = statement.Memo + "\n" + aLine.TransaktionGrundtextZwei;
        if (!string.IsNullOrWhiteSpace(aLine.TransaktionGrundtextDrei))
        {
          statement.Memo = statement.Memo + "\n" + aLine.TransaktionGrundtextDrei;
          if (!string.IsNullOrWhiteSpace(aLine.TransaktionGrundtextVier))
            statement.Memo = statement.Memo + "\n" + aLine.TransaktionGrundtextVier;
        }
      }
      if (!string.IsNullOrWhiteSpace(statement.Memo) && !string.IsNullOrWhiteSpace(aLine.TransaktionZusatzEins))
      {
        statement.Memo += "\n";
        statement.Memo += aLine.TransaktionZusatzEins;
      }
      // The card number gets the label only when a memo already exists. Otherwise the memo is the
      // bare number.
      if (!string.IsNullOrWhiteSpace(aLine.UmsatzVon))
      {
        if (!string.IsNullOrWhiteSpace(statement.Memo))
          statement.Memo += "\nKreditkartennummer: ";

        statement.Memo += aLine.UmsatzVon;
      }
      // Card lines carry no SEPA or reference data, so these fields are cleared and ContainsSepa
      // is false.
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
