/*
 * Presents one securities holding line of a library statement (BAStatementLine) as read-only COM
 * properties. These cover security identity, quantity, prices, exchange rates, accrued interest,
 * custody and value. Values come from the line mostly unchanged: ValueAmount may flip its sign,
 * and AccruedInterestDays is cast to int.
 */
using DDBAC.Net;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.HoldingEntry")]
    [Guid("E6E2B462-2F82-11D7-A866-905E2AA3DD33")]
    public class HoldingEntry : BaseObject, IHoldingEntry
    {
        /// <summary>
        /// A COM-created entry has no statement or line, so every property throws
        /// NullReferenceException; only the internal constructor gives an entry content.
        /// </summary>
        public HoldingEntry()
        {
        }

        internal HoldingEntry(BAStatement statement, BAStatementLine line)
        {
			Statement = statement;
            Line = line;
		}

        internal BAStatement Statement { get; private set; }

        /// <summary>
        /// The line that every property reads. The internal constructor sets it once.
        /// </summary>
        internal BAStatementLine Line { get; private set; }

        public decimal AccruedInterestAmount
        {
            // Marshalled to COM as CURRENCY, a 64-bit integer scaled by 10,000, so 1.25 travels as
            // 12500.
            [return: MarshalAs(UnmanagedType.Currency)]
            get
            {
                return Line.AccruedInterestAmount_VALU;
            }
        }

        public string AccruedInterestCurrencyCode
        {
            get
            {
                return Line.AccruedInterestCurrency_VALU;
            }
        }

        public int AccruedInterestDays
        {
            get
            {
                // Explicit cast to int, so a value with a fraction is truncated toward zero.
                return (int)Line.AccruedInterestTage_VALU;
            }
        }

        public DateTime DateOfPrice
        {
            get
            {
                return Line.DateOfPrice;
            }
        }

        public string DetailsNarrative
        {
            get
            {
                return Line.DetailsNarrative;
            }
        }

        public string EntryIdentification
        {
            get
            {
                return Line.EntryIdentification;
            }
        }

        public string ExchangeFirstCurrency
        {
            get
            {
                return Line.ExchangeFirstCurrency;
            }
        }

        public decimal ExchangeRate
        {
            get
            {
                // ExchangeRate and ExchangeRateEx are two separate library values, both returned
                // unchanged.
                return Line.ExchangeRate_VALU;
            }
        }

        public decimal ExchangeRateEx
        {
            get
            {
                return Line.ExchangeRateEx_VALU;
            }
        }

        public string ExchangeSecondCurrency
        {
            get
            {
                return Line.ExchangeSecondCurrency;
            }
        }

        public string IdentificationOfSecurities
        {
            get
            {
                return Line.IdentificationOfSecurities;
            }
        }

        public decimal InitialPricePerUnitAmount
        {
            get
            {
                return Line.InitialPricePerUnitAmount_VALU;
            }
        }

        public string InitialPricePerUnitCurrencyCode
        {
            get
            {
                return Line.InitialPricePerUnitCurrency_VALU;
            }
        }

        public decimal InterestRate
        {
            get
            {
                return Line.InterestRate_VALU;
            }
        }

        public string ISIN
        {
            get
            {
                // ISIN and WKN are returned as the library holds them and are not validated here.
                return Line.ISIN;
            }
        }

        public string WKN
        {
            get
            {
                return Line.WKN;
            }
        }

        public string PlaceOfPrice
        {
            get
            {
                return Line.PlaceOfPrice;
            }
        }

        public string PlaceOfSafeKeeping
        {
            get
            {
                return Line.PlaceOfSafeKeeping;
            }
        }

        public decimal PricePerUnitAmount
        {
            get
            {
                return Line.PricePerUnitAmount_VALU;
            }
        }

        public string PricePerUnitCurrencyCode
        {
            get
            {
                return Line.PricePerUnitCurrency_VALU;
            }
        }

        public string PricePerUnitQualifier
        {
            get
            {
                return Line.PricePerUnitQualifier;
            }
        }

        public bool SecuritiesAvailable
        {
            get
            {
                // SecuritiesAvailable is the boolean value; its qualifier and the not-available
                // details are separate string fields.
                return Line.SecuritiesAvailable_VALU;
            }
        }

        public string SecuritiesAvailableQualifier
        {
            get
            {
                return Line.SecuritiesAvailableQualifier;
            }
        }

        public string SecuritiesNotAvailableDetailsNarrative
        {
            get
            {
                return Line.SecuritiesNotAvailableDetailsNarrative;
            }
        }

        public string SecuritiesNotAvailableUntilDate
        {
            get
            {
                // Returned as the library's string, not parsed into a date.
                return Line.SecuritiesNotAvailableUntilDate;
            }
        }

        public string SecuritiesQualifier
        {
            get
            {
                return Line.SecuritiesQualifier;
            }
        }

        public decimal SecuritiesQuantity
        {
            get
            {
                // Quantity is a decimal, so fractional holdings keep their fraction.
                return Line.SecuritiesQuantity_VALU;
            }
        }

        public string SecuritiesType
        {
            get
            {
                return Line.SecuritiesType;
            }
        }

        public string SenderToReceiverInformation
        {
            get
            {
                return Line.SenderToReceiverInformation;
            }
        }

        public string TypeOfSafeKeeping
        {
            get
            {
                return Line.TypeOfSafeKeeping;
            }
        }

        public decimal ValueAmount
        {
            [return: MarshalAs(UnmanagedType.Currency)]
            get
            {
                // The sign test uses ValueAmount, but the figure returned is ValueAmount_VALU.
                // With both at -250 the result is 250, and with both at 250 it stays 250.
                if (Line.ValueAmount < 0)
                    return -Line.ValueAmount_VALU;
                return Line.ValueAmount_VALU;
            }
        }

        public string ValueCurrencyCode
        {
            get
            {
                return Line.ValueCurrency;
            }
        }

        public DateTime ValueDate
        {
            get
            {
                // ValueDate comes as a DateTime, unlike SecuritiesNotAvailableUntilDate, which
                // stays a string.
                return Line.ValueDate;
            }
        }
    }
}
