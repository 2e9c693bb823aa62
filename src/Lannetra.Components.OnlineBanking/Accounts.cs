/*
 * Holds the Account wrappers of one contact and finds an account either by IBAN or by a fuzzy
 * comparison of account numbers. Load rebuilds the list from a BACAccounts collection. The fuzzy
 * search first normalises the requested number and each stored number with PrepareAccountNumber. A
 * purely numeric number becomes one section padded to ten digits; any other number is split by
 * SplitAccountnumber into digit runs, each tagged with a position. CompareSections then checks
 * that the runs of one number sit at matching places in the other.
 */
namespace Lannetra.Components.OnlineBanking
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Linq;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.Accounts")]
    [Guid("EBB15689-2A65-4DE7-90DC-D5D105CAAC68")]
    public class Accounts : BaseObjects, IAccounts
    {
        internal void Add(Account account)
        {
            base.Add(account);
        }

        public Account GetAccount(int index)
        {
            return GetItem(index) as Account;
        }

        /// <summary>
        /// Scans every account whose sub-account matches (when one is requested) and whose currency
        /// matches (when the account has one), and returns the candidate left in onlyAccountnumber,
        /// or null. An exact number match always becomes the candidate; it stops the scan when its
        /// securities flag agrees with securitiesAccount, and otherwise a later exact match can
        /// replace it. Section and prefix matches only fill an empty candidate slot. accountnumber
        /// must not be null, because SplitAccountnumber reads its length.
        /// </summary>
        public Account FindAccount(string accountnumber, string subAccountnumber, string currency, bool securitiesAccount)
        {
            Account foundAccount = null;
            Account onlyAccountnumber = null;

            // numberToFind keeps the unpadded input, because PrepareAccountNumber pads only its
            // own copy; the exact test below compares raw strings.
            string numberToFind = accountnumber;
            List<SectionItem> sections = null;
            PrepareAccountNumber(numberToFind, ref sections);

            foreach (Account account in GetBaseObjects)
            {
                // Prüfung, ob Unterkonto passend
                if (string.IsNullOrEmpty(subAccountnumber) || account.SubAccountnumber == subAccountnumber)
                {
                    // Prüfung, ob Währung passend
                    if (string.IsNullOrEmpty(account.Currency) || account.Currency == currency)
                    {
                        string accountNumber = account.Accountnumber;
                        List<SectionItem> checkingSections = null;
                        PrepareAccountNumber(accountNumber, ref checkingSections);

                        // Wenn die Kontonumer gleich ist, kann abgebrochen werden
                        if (numberToFind == accountNumber)
                        {
                            onlyAccountnumber = account;

                            // Rückgabe des exakt passenden Kontos: Bei Wertpapier-Konten sind die Folgekonten mit abgefragt worden wenn diese in der aktuellen Kontenliste vorhanden sind.
                            if ((securitiesAccount && account.IsSecuritiesAccount) || (!securitiesAccount && !account.IsSecuritiesAccount))
                            break;
                        }
                        // Prüfung, ob mindestens eines der beiden Konten nur eine Section hat
                        else if (sections.Count <= 1 || checkingSections.Count <= 1)
                        {
                            // Falls die Methode vorher kein passendes Konto gefunden hat, wird das aktuelle in die enge Auswahl genommen. ("onlyAccountnumber")
                            if(onlyAccountnumber == null)
                            {
                                // Prüft ob die Section auf der gleichen Position sind 
                                if (CompareSections(sections.Count == 1 ? sections[0].numberSection : checkingSections[0].numberSection, sections.Count == 1 ? checkingSections : sections))
                                {
                                    // Example: a search for 12345678 gives the section 0012345678,
                                    // and a stored 123-456-78 splits into 123 (alignment 0), 456
                                    // (1) and 78 (2). 123 follows only zeros, 456 is present and
                                    // 78 ends the number, so this account becomes the candidate.
                                    onlyAccountnumber = account;
                                }
                            }

                            // Prüfung, ob die Kontonummer in der anderen Nummer enthalten ist.
                            if (onlyAccountnumber == null && accountNumber.IndexOf(accountnumber, 0) == 0)
                            {
                                // Fallback when the section test fails: the stored number starts
                                // with the raw requested one. For example, stored 12345678-01
                                // fails the section test for 12345678, because 01 is found at
                                // index 0 instead of at the end, but passes here.
                                onlyAccountnumber = account;
                            }
                        }
                    }
                }
            }

            // Falls kein passendes Konto in der engen Auswahl wäre, wird hier das letzte Konto zurück gegeben.
            if (foundAccount == null)
            {
                foundAccount = onlyAccountnumber;
            }
            return foundAccount;
        }

        public Account FindAccount(string iban)
        {
            // Returns the first account with an exactly equal IBAN, or null when none matches.
            return this.GetBaseObjects.Find(x => (x as Account).Iban == iban) as Account;
        }

        internal bool Load(DDBAC.Net.BACAccounts bacAccounts)
        {
            // Clearing first makes a reload replace the previous accounts instead of adding
            // duplicates.
            Clear();

            foreach (DDBAC.Net.BACAccount bacAccount in bacAccounts)
            {
                Account account = new Account();
                Add(account);
                account.Assign(bacAccount);
            }

            return true;
        }

        /// <summary>
        /// The result comes back through sections, and the caller's string is left unchanged
        /// because only the local copy is padded. A number that parses as an integer, e.g. 4711,
        /// becomes one section 0000004711 with alignment 0; numbers of ten or more characters keep
        /// their length. Anything else goes to SplitAccountnumber, which never returns an empty
        /// list, so the caller can always read sections[0].
        /// </summary>
        internal void PrepareAccountNumber(string accountnumber, ref List<SectionItem> sections)
        {
            System.Numerics.BigInteger testNo = 0;

            if (System.Numerics.BigInteger.TryParse(accountnumber, out testNo))
            {
                if(accountnumber.Length< 10)
                {
                    accountnumber= accountnumber.PadLeft(10, '0');
                }
                sections = new List<SectionItem>();
                sections.Add(new SectionItem(0, accountnumber));
            }
            else
            {
                sections = SplitAccountnumber(accountnumber);
            }
        }

        /// <summary>
        /// Returns true only if every section occurs in accountnumber. The first occurrence is then
        /// checked against its alignment: 0 allows only zeros before it, 2 requires it to end the
        /// number, and 1 accepts any position. An empty section list gives true.
        /// </summary>
        internal bool CompareSections(string accountnumber, List<SectionItem> sections)
        {
            foreach (SectionItem item in sections)
            {
                int i = accountnumber.IndexOf(item.numberSection);
                if (i < 0)
                {
                    return false;
                }
                if (item.alignment == 0 && accountnumber.Substring(0, i).Trim('0').Length > 0)
                {
                    return false;
                }
                else if (item.alignment == 2 && i != (accountnumber.Length - item.numberSection.Length))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Collects each run of digits as a section; a run closes at a non-digit or at the last
        /// character. Alignment is 0 when the index minus the run length is at most zero, which
        /// covers a leading run; it is 2 when the run closes at the last character, and 1
        /// otherwise. "AB-12" gives one section 12 with alignment 2. Input without digits becomes a
        /// single section holding the whole string, with alignment 0.
        /// </summary>
        private List<SectionItem> SplitAccountnumber(string number)
        {
            List<SectionItem> tmp = new List<SectionItem>();

            string currentNumber = string.Empty;
            for (int i = 0; i < number.Length; i++)
            {
                bool isDigit = Char.IsDigit(number[i]);
                if (isDigit)
                {
                    currentNumber += number[i].ToString();
                }

                if (!string.IsNullOrEmpty(currentNumber))
                {
                    if (!isDigit || i == number.Length - 1)
                    {
                        int alignment = 1;
                        if (i - currentNumber.Length <= 0)
                        {
                            alignment = 0;
                        }
                        else if (i == number.Length - 1)
                        {
                            alignment = 2;
                        }

                        tmp.Add(new SectionItem(alignment, currentNumber));
                        currentNumber = string.Empty;
                    }
                }
            }

            if (tmp.Count == 0)
            {
                tmp.Add(new SectionItem(0, number));
            }
            return tmp;
        }
    }

    /// <summary>
    /// Pairs a digit run with the position code that CompareSections tests: 0 leading, 1 inner, 2
    /// trailing.
    /// </summary>
    internal class SectionItem
    {
        internal int alignment;
        internal string numberSection;
        internal SectionItem(int align, string section)
        {
            alignment = align;
            numberSection = section;
        }
    }
}
