// Stand-in for the DDBAC banking component, which is not available here:
// the IBAN converter (ISO 13616 mod 97 checks, German IBAN <-> bank code and account number, BIC from the bank directory).
using System.Linq;

namespace DDBAC.Net.IbanKonverter
{
  /// <summary>Same names and values as the library's IbanConverterStatus (the library casts).</summary>
  public enum BACIbanKonverterStatus
  {
    OK = 0,
    ACCOUNT_NUMBER_REPLACED = 1,
    INVALID_BANK_CODE = 10,
    INVALID_ACCOUNT_NUMBER = 11,
    EXCLUDED_ACCOUNT_NUMBER = 12,
    BANK_CODE_REPLACED = 13,
    BANK_CODE_MARKED_FOR_DELETION = 14,
    BANK_CODE_FOLLOW_UP_EXISTS = 15,
    MAL_FORMED_IBAN = 20,
    INVALID_IBAN = 21,
    INVALID_BIC = 22,
    NO_BIC_FOUND = 23,
    MISSING_ACCOUNT_NUMBER_FOR_BIC = 24,
    CHECKSUM_NOT_CHECKED = 30,
    INVALID_ACCOUNT_FOR_BANK = 40,
    IBAN_CALCULATION_FAILED = 50,
    IBAN_WITH_BEST_GUESS_CALCULATION = 51,
    IBAN_WITH_STANDARD_CALCULATION = 52,
    TECHNICAL_ERROR = 99
  }

  public interface IBACIbanKonverterResponse
  {
    string AccountNumber { get; }
    string BankCode { get; }
    string Bic { get; }
    string Iban { get; }
    string StatusMessage { get; }
    bool Success { get; }
    BACIbanKonverterStatus Status { get; }
  }

  public interface IBACIbanKonverter
  {
    BACIbanKonverterStatus CheckIban(string iban);
    IBACIbanKonverterResponse RetrieveAccountNumberAndBankCode(string iban);
    IBACIbanKonverterResponse RetrieveBicForBankCode(string bankcode);
    IBACIbanKonverterResponse RetrieveBicForIban(string iban);
    IBACIbanKonverterResponse RetrieveIbanAndBic(string bankcode, string accountnumber, string checkSumMethod);
  }

  class BACIbanKonverterResponse : IBACIbanKonverterResponse
  {
    public string AccountNumber { get; set; }
    public string BankCode { get; set; }
    public string Bic { get; set; }
    public string Iban { get; set; }
    public BACIbanKonverterStatus Status { get; set; }
    public bool Success { get { return Status == BACIbanKonverterStatus.OK; } }

    public string StatusMessage
    {
      get
      {
        switch (Status)
        {
          case BACIbanKonverterStatus.OK: return "Erfolgreich";
          case BACIbanKonverterStatus.INVALID_BANK_CODE: return "Ungültige Bankleitzahl";
          case BACIbanKonverterStatus.INVALID_ACCOUNT_NUMBER: return "Ungültige Kontonummer";
          case BACIbanKonverterStatus.MAL_FORMED_IBAN: return "Fehlerhaft aufgebaute IBAN";
          case BACIbanKonverterStatus.INVALID_IBAN: return "Ungültige IBAN (Prüfziffer falsch)";
          case BACIbanKonverterStatus.NO_BIC_FOUND: return "Keine BIC gefunden";
          default: return "Status " + (int)Status;
        }
      }
    }
  }

  public class BACIbanKonverter : IBACIbanKonverter
  {
    public BACIbanKonverterStatus CheckIban(string iban)
    {
      return Check(Normalize(iban));
    }

    public IBACIbanKonverterResponse RetrieveAccountNumberAndBankCode(string iban)
    {
      return FromIban(Normalize(iban), false);
    }

    public IBACIbanKonverterResponse RetrieveBicForBankCode(string bankcode)
    {
      BACIbanKonverterResponse response = new BACIbanKonverterResponse { BankCode = bankcode };
      SetBic(response);
      return response;
    }

    public IBACIbanKonverterResponse RetrieveBicForIban(string iban)
    {
      return FromIban(Normalize(iban), true);
    }

    public IBACIbanKonverterResponse RetrieveIbanAndBic(string bankcode, string accountnumber, string checkSumMethod)
    {
      BACIbanKonverterResponse response = new BACIbanKonverterResponse { BankCode = bankcode, AccountNumber = accountnumber };
      BACBankInfo bank = IsBankCode(bankcode) ? BACBankInfo.FindByBlz(bankcode) : null;
      if (bank == null)
        response.Status = BACIbanKonverterStatus.INVALID_BANK_CODE;
      else if (!BACBankInfo.CheckAccountNumberByMethod(string.IsNullOrEmpty(checkSumMethod) ? bank.CheckMethod : checkSumMethod, accountnumber))
        response.Status = BACIbanKonverterStatus.INVALID_ACCOUNT_NUMBER;
      else
      {
        string bban = bankcode + accountnumber.PadLeft(10, '0');
        response.Iban = "DE" + (98 - Mod97(bban + "DE00")).ToString("00") + bban;
        SetBic(response);
      }
      return response;
    }

    static BACIbanKonverterResponse FromIban(string iban, bool withBic)
    {
      BACIbanKonverterResponse response = new BACIbanKonverterResponse { Iban = iban, Status = Check(iban) };
      if (response.Status != BACIbanKonverterStatus.OK)
        return response;
      if (!iban.StartsWith("DE"))
      {
        response.Status = BACIbanKonverterStatus.INVALID_BANK_CODE;
        return response;
      }
      response.BankCode = iban.Substring(4, 8);
      response.AccountNumber = iban.Substring(12).TrimStart('0');
      if (withBic)
        SetBic(response);
      return response;
    }

    /// <summary>Sets Bic and Status from the bank directory entry of response.BankCode.</summary>
    static void SetBic(BACIbanKonverterResponse response)
    {
      BACBankInfo bank = IsBankCode(response.BankCode) ? BACBankInfo.FindByBlz(response.BankCode) : null;
      response.Bic = bank == null ? null : bank.BIC;
      if (bank == null)
        response.Status = BACIbanKonverterStatus.INVALID_BANK_CODE;
      else
        response.Status = string.IsNullOrEmpty(bank.BIC) ? BACIbanKonverterStatus.NO_BIC_FOUND : BACIbanKonverterStatus.OK;
    }

    static bool IsBankCode(string bankcode)
    {
      return bankcode != null && bankcode.Length == 8 && bankcode.All(char.IsAsciiDigit);
    }

    static string Normalize(string iban)
    {
      return (iban ?? string.Empty).Replace(" ", string.Empty).ToUpperInvariant();
    }

    static BACIbanKonverterStatus Check(string iban)
    {
      bool wellFormed = iban.Length >= 15 && iban.Length <= 34 && iban.All(char.IsAsciiLetterOrDigit)
        && char.IsAsciiLetterUpper(iban[0]) && char.IsAsciiLetterUpper(iban[1]) && char.IsAsciiDigit(iban[2]) && char.IsAsciiDigit(iban[3])
        && (!iban.StartsWith("DE") || (iban.Length == 22 && iban.Skip(2).All(char.IsAsciiDigit)));
      if (!wellFormed)
        return BACIbanKonverterStatus.MAL_FORMED_IBAN;
      return Mod97(iban.Substring(4) + iban.Substring(0, 4)) == 1 ? BACIbanKonverterStatus.OK : BACIbanKonverterStatus.INVALID_IBAN;
    }

    /// <summary>ISO 13616: letters count as 10..35, the whole number taken mod 97.</summary>
    static int Mod97(string text)
    {
      int rest = 0;
      foreach (char c in text)
      {
        int value = char.IsAsciiDigit(c) ? c - '0' : c - 'A' + 10;
        rest = ((value > 9 ? rest * 100 : rest * 10) + value) % 97;
      }
      return rest;
    }
  }
}
