/*
 * Declares the component's COM contracts: one IUnknown-based interface per exposed class, each
 * with a fixed Guid. With InterfaceIsIUnknown, clients bind through the vtable only, without
 * IDispatch late binding. Each member's position in the declaration fixes its vtable slot, so
 * inserting, removing or reordering members breaks compiled clients. The assembly is marked
 * ComVisible(false), so these interfaces reach COM only because each carries ComVisible(true).
 * Members marked new re-declare a base member and get a slot of their own.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// The Guid is the interface's COM identity; changing it makes existing clients fail to find
    /// the interface.
    /// </summary>
    [ComVisible(true)]
    [Guid("5C655B7C-E79A-4F3E-A887-5C6E79C25CA8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAccount : IBaseObject
    {
        /// <summary>
        /// Implemented by Account, where Name falls back to the IBAN when no user-defined name
        /// exists.
        /// </summary>
        string Name { get; }
        string Iban { get; }
        string Bic { get; }
        string Accountnumber { get; }
        string SubAccountnumber { get; }
        string Bankcode { get; }
        string Currency { get; }
        string Accountholder { get; }
        string Accountholder2 { get; }
        string CustomerId { get; }
        /// <summary>
        /// AccountType crosses COM as its integer value.
        /// </summary>
        AccountType Type { get; }
        SupportedTransactionTypes SupportedTypes { get; }
        string SepaDescriptors { get; }
        bool IsSecuritiesAccount { get; }
        /// <summary>
        /// True only when Type is Insurance.
        /// </summary>
        bool IsInsuranceAccount { get; }
    }

    [ComVisible(true)]
    [Guid("D159ACCA-8866-4A4B-A9F7-AB8D9F68CB2C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAccounts : IBaseObjects
    {
        /// <summary>
        /// Re-declared with new, so COM sees a second Count slot after those of IBaseObjects; in
        /// Accounts both return the same list count.
        /// </summary>
        new int Count { get; }
        /// <summary>
        /// Throws ArgumentOutOfRangeException for an index outside 0 to Count - 1.
        /// </summary>
        Account GetAccount(int index);
        /// <summary>
        /// Both FindAccount overloads return null when nothing matches, and each takes a separate
        /// vtable slot.
        /// </summary>
        Account FindAccount(string accountnumber, string subAccountnumber, string currency, bool securitiesAccount);
        Account FindAccount(string iban);
    }

    [ComVisible(true)]
    [Guid("EA97DF70-93F7-4A43-84A0-528639FD81F8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IActions
    {
        /// <summary>
        /// The library evaluates these flags on each read through the contact; none is cached.
        /// </summary>
        bool SepaSupported { get; }
        bool TanMediumSupported { get; }
        bool CanActivateTanList { get; }
        bool CanChangeConnection { get; }
        bool CanChangeHbciVersion { get; }
        bool CanChangeKeys { get; }
        bool CanChangePin { get; }
        bool CanChangeTanMethod { get; }
        bool CanGenerateIniLetter { get; }
        bool CanLockKeys { get; }
        bool CanLockPin { get; }
        bool CanLockTanList { get; }
        bool CanRequestTanList { get; }
        bool CanSelectTanMedium { get; }
        bool CanShowTanList { get; }
        bool CanUnlockPin { get; }
        bool CanUpdateBankKeys { get; }
        bool CanUpgradeKeys { get; }
        bool CanUseSecoder { get; }
        bool IsPinOnlyNumeric { get; }
        bool IsPinTan { get; }
        bool IsTanBankSignature { get; }
        bool IsWebScraping { get; }
        bool MustUpdateContact { get; }
        bool NeedSynchronisation { get; }
        /// <summary>
        /// PIN length bounds. GetPinRequirements turns them into user text and chooses the
        /// exact-length text when both are equal.
        /// </summary>
        int MinPinLength { get; }
        int MaxPinLength { get; }
        string GetPinRequirements();
        /// <summary>
        /// Dialog methods take the parent window handle and return the library's success flag.
        /// </summary>
        bool UnlockPin(IntPtr parentWindow);
        bool ChangePin(IntPtr parentWindow);
        /// <summary>
        /// Takes the current and new PIN explicitly, unlike ChangePin, which uses the PIN stored on
        /// the contact.
        /// </summary>
        bool ChangePassphrase(IntPtr parentWindow, string pin, string newPin);
        bool LockPin(IntPtr parentWindow);
        bool ShowTanList(IntPtr parentWindow);
        bool SelectTanMedium(IntPtr parentWindow);
        bool RequestTanList(IntPtr parentWindow);
        bool LockTanList(IntPtr parentWindow);
        bool EditTanMediumList(IntPtr parentWindow);
        bool ChangeTanMethod(IntPtr parentWindow);
        bool ActivateTanList(IntPtr parentWindow);
        bool SelectKeyfile(IntPtr parentWindow);
        bool LockKeys(IntPtr parentWindow);
        bool GenerateIniLetter(IntPtr parentWindow);
        bool ChangeUserId(IntPtr parentWindow);
        bool ChangeKeys(IntPtr parentWindow);
    }

    [ComVisible(true)]
    [Guid("0C11F17F-1861-46E0-85A6-14D337EC7DEE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBankInfo
    {
        /// <summary>
        /// Falls back to resource text when the bank gives no label.
        /// </summary>
        string DefaultCustomerIDName { get; }
        string DefaultUserIDName { get; }
        string Bankname { get; }
        string BankCode { get; }
        string CountryCode { get; }
        string BIC { get; }
        string ConnectionBankcode { get; }
        /// <summary>
        /// The Has...Connection flags are false both for a missing and for an empty connection
        /// list.
        /// </summary>
        bool HasPinTanConnection { get; }
        bool HasChipcardConnection { get; }
        bool HasKeyFileConnection { get; }
        bool HasWebscrapingConnection { get; }
        string GetFinTSVersion(SecurityMediaType mediaType);
        /// <summary>
        /// The PIN length getters return -1 when the bank has no parameters for the media type.
        /// </summary>
        int GetMaxPinLength(SecurityMediaType mediaType);
        int GetMinPinLength(SecurityMediaType mediaType);
        string GetPinLabel(SecurityMediaType mediaType);
        string SupportedFinTSVersions { get; }
        string Xml { get; }
        /// <summary>
        /// Checked against the checksum rule of ConnectionBankcode.
        /// </summary>
        bool CheckAccountNumber(string accountNumber);
        Parameters GetParameters(SecurityMediaType mediaType);
    }

    [ComVisible(true)]
    [Guid("2EB710CE-1106-4528-A70A-AC5CD8408E0F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBanking
    {
        /// <summary>
        /// Null for an unknown bank code.
        /// </summary>
        BankInfo FindByBankcode(string bankCode);
        LoyaltyPrograms LoyaltyPrograms { get; }
        /// <summary>
        /// Read-write members of IBanking change static library state shared by all Banking
        /// objects.
        /// </summary>
        bool PrivateContacts { get; set; }
        Contacts GetContacts(string xml);
        Contact ShowContactWizard(IntPtr parentWindow);
        void ShowContactsConsole(IntPtr parentWindow);
        bool LoggingHbci { get; set; }
        bool LoggingScreenScraping { get; set; }
        string VersionDDBAC { get; }
        string ProductName { get; }
        string ProductVersion { get; }
        string DataDirectory { get; set; }
        string LogFile { get; }
        string LogFileName { get; }
        bool FloatingOpticalTanWindow { get; }
        string OpticalTanExecutable { get; }
        bool SupportAllScrapers { get; }
        bool UseInternalDialogs { get; }
        string WebScrapingDir { get; }
        bool AdjustWizardStyle { get; set; }
        bool ShortWizard { get; set; }
        void SetProductNameAndVersion(string product, string version);
    }

    /// <summary>
    /// An empty marker interface that gives every list item a common COM type, so IBaseObjects can
    /// hold accounts, contacts, orders and statements alike.
    /// </summary>
    [ComVisible(true)]
    [Guid("4D8E2A61-93B7-4C0F-8E15-6A2F0B7C9D43")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBaseObject
    {
    }

    [ComVisible(true)]
    [Guid("C9FFFC24-A94E-45B7-B156-D3C49DDEC554")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBaseObjects
    {
        /// <summary>
        /// The base collection contract; typed subinterfaces re-declare members with new to return
        /// their own item types.
        /// </summary>
        int Count { get; }
        void Add(BaseObject line);
        /// <summary>
        /// BaseObjects has no range check, so an invalid index surfaces as
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        BaseObject GetItem(int index);
        void Clear();
    }

    [ComVisible(true)]
    [Guid("9BCFB49C-0C70-40EA-B1CA-437DEEAD3460")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICardTerminal
    {
        /// <summary>
        /// All members forward to the static CTBase, so every CardTerminal object sees the same
        /// state.
        /// </summary>
        void ShowChipcardReader(IntPtr parentWindow);
        void InitializeReader();
        string Name { get; }
        bool HasChipcardReader { get; }
        bool SecureChipcardReader { get; }
        bool UseSecureChipcardReader { get; }
        bool Secoder { get; }
        bool ChipcardTerminalAttached { get; }
        bool ChipcardInserted { get; }
    }

    [ComVisible(true)]
    [Guid("B5C096C9-9CA4-46A4-9DF4-B333CF750F7B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IConnection
    {
        /// <summary>
        /// Each Connect builds a new library connection; a null contact returns false.
        /// </summary>
        bool Connect(Contact contact, string pin, IntPtr parentWindow);
        bool IsConnected();
        bool Disconnect();
        /// <summary>
        /// Throws NullReferenceException when read before any connection was built.
        /// </summary>
        string BankNotices { get; }
        string SimulationFile { get; set; }
    }

    [ComVisible(true)]
    [Guid("82CE312C-5F5A-46EB-B655-79E9C734CC63")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IContact : IBaseObject
    {
        /// <summary>
        /// Name through CustomerId write straight into the library contact.
        /// </summary>
        string Name { get; set; }
        string Bankcode { get; set; }
        string ConnectionBankcode { get; set; }
        string Bankname { get; }
        string UserId { get; set; }
        string CustomerId { get; set; }
        bool IsPersistant { get; }
        /// <summary>
        /// False for a contact that isn't persisted.
        /// </summary>
        bool NeedSynchronization { get; }
        Actions Actions { get; }
        SupportedTransactionTypes SupportedTypes { get; }
        SecurityMediaType SecurityType { get; }
        /// <summary>
        /// Accounts, SecurityFunctions and TanMedien return new wrappers on each read, and null
        /// when the library has no list.
        /// </summary>
        Accounts Accounts { get; }
        /// <summary>
        /// Setting Parameters copies its bank record and HBCI version into the contact; null
        /// throws.
        /// </summary>
        Parameters Parameters { get; set; }
        SecurityFunctions SecurityFunctions { get; set; }
        string DefaultSecurityFunction { get; }
        TanMedien TanMedien { get; set; }
        string TanMediumDescription { get; }
        bool Create(IntPtr windowHandle, SecurityMediaType type, string pin, bool showWizard);
        bool Synchronize(IntPtr parentWindow);
        /// <summary>
        /// Synchronizes without a parent window.
        /// </summary>
        bool Synchronize(string pin);
        bool Authenticate(string pin);
        bool Save();
        bool SaveDefaultContact(SecurityMediaType type);
    }

    [ComVisible(true)]
    [Guid("62520565-AFAF-4011-A7C3-5B66DCED51DC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IContacts : IBaseObjects
    {
        new int Count { get; }
        /// <summary>
        /// Add only appends to this collection. Delete removes from the library but not from the
        /// collection.
        /// </summary>
        void Add(Contact contact);
        bool Delete(Contact contact);
        Contact GetContact(int index);
        /// <summary>
        /// Matching depends on the security type: user ID and bank code for PIN/TAN, customer ID
        /// otherwise.
        /// </summary>
        Contact FindContact(Contact contact);
        Contact FindContact(string UserId, string bankcode, SecurityMediaType mediaType);
        string GetContactsAsXml();
    }

    [ComVisible(true)]
    [Guid("F358027B-4A63-473E-B5FA-42CB4F4A1080")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDirectDebitOrder : IOrder, IBaseObject
    {
        string Name { get; set; }
        string Iban { get; set; }
        string Bic { get; set; }
        /// <summary>
        /// CURRENCY marshalling uses a 64-bit integer scaled by 10,000, so 99.99 travels as 999900,
        /// with room for four decimal places.
        /// </summary>
        decimal Amount
        {
            [return: MarshalAs(UnmanagedType.Currency)]
            get;
            [param: MarshalAs(UnmanagedType.Currency)]
            set;
        }
        string Currency { get; set; }
        string EndToEndId { get; set; }
        string Purpose { get; set; }
        string PurposeCode { get; set; }
        bool Accepted { get; }
        /// <summary>
        /// Mandate members take effect only when the wrapped order is a BankDebitV30.
        /// </summary>
        string MandateId { get; set; }
        /// <summary>
        /// Reads as the current time when the order isn't a BankDebitV30.
        /// </summary>
        DateTime MandateDate { get; set; }
        string CreditorId { get; set; }
        bool AmdmntInd { get; set; }
        string OrgnlMndtId { get; set; }
        string OrgnlDbtrAcctIban { get; set; }
        string OrgnlDbtrAgt { get; set; }
        string PstlAdrCtry { get; set; }
        string PstlAdrLine { get; set; }
    }

    [ComVisible(true)]
    [Guid("72D4A8D2-1C29-4F73-A41D-224B94ECD2A7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDirectDebitOrders : IOrders, IBaseObjects
    {
        /// <summary>
        /// Count and Clear are re-declared with new; in DirectDebitOrders both work on the same
        /// list that GetOrder reads.
        /// </summary>
        new int Count { get; }
        void Add(DirectDebitOrder order);
        DirectDebitOrder GetOrder(int index);
        new void Clear();
    }

    [ComVisible(true)]
    [Guid("2B5E0176-67AA-4943-A160-DEB604BC9E9E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDirectDebitParameter
    {
        /// <summary>
        /// All members are read-only values.
        /// </summary>
        int MinLeadTimeFrstOoff { get; }
        int MaxLeadTimeFrstOoff { get; }
        int MinLeadTimeFnalRcur { get; }
        int MaxLeadTimeFnalRcur { get; }
        bool TotalsFieldRequired { get; }
        string PurposeCodes { get; }
    }

    [ComVisible(true)]
    [Guid("787861C8-8717-46F7-8178-698F9680CC95")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IElectronicStatement : IBaseObject
    {
        bool Loaded { get; }
        string Id { get; set; }
        int StatementNumber { get; set; }
        int StatementYear { get; set; }
        int ReceiptCodeState { get; set; }
        bool ReceiptCodePossible { get; set; }
        /// <summary>
        /// Crosses COM as the enum's integer value, which the implementation casts to the library
        /// enum by number.
        /// </summary>
        ElectronicStatementFormat StatementFormat { get; set; }
        string CreationArt { get; set; }
        DateTime CreationDate { get; set; }
        Statements Statements { get; }
        /// <summary>
        /// PdfData is read-only; ReceiptCodeData can also be written.
        /// </summary>
        byte[] PdfData { get; }
        string ReceiptCode { get; set; }
        byte[] ReceiptCodeData { get; set; }
        bool HasReceiptCode();
        string OpeningBalanceCurrencyCode { get; set; }
        DateTime OpeningBalanceDate { get; set; }
        /// <summary>
        /// Both balance amounts use CURRENCY marshalling on get and set.
        /// </summary>
        decimal OpeningBalanceAmount
        {
            [return: MarshalAs(UnmanagedType.Currency)]
            get;
            [param: MarshalAs(UnmanagedType.Currency)]
            set;
        }
        DateTime ClosingBalanceDate { get; set; }
        decimal ClosingBalanceAmount
        {
            [return: MarshalAs(UnmanagedType.Currency)]
            get;
            [param: MarshalAs(UnmanagedType.Currency)]
            set;
        }
        string AdvertisingCopy { get; set; }
        string InfoAccountClosing { get; set; }
        string InfoClientCondition { get; set; }
    }

    [ComVisible(true)]
    [Guid("185A7F67-14C4-4716-9338-B8C6025B0A48")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IElectronicStatementParameter
    {
        /// <summary>
        /// Every flag throws NullReferenceException if the implementation's parameter object was
        /// never assigned.
        /// </summary>
        bool Supported { get; }
        bool SpecificStatementSupported { get; }
        bool PdfFormat { get; }
        bool MT940Format { get; }
        bool ReceiptRequired { get; }
    }

    [ComVisible(true)]
    [Guid("7CA2BACC-9928-46BD-9D4F-F651E5DAA874")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IElectronicStatements : IBaseObjects
    {
        new int Count { get; }
        void Add(ElectronicStatement statement);
        /// <summary>
        /// The new GetItem returns ElectronicStatement instead of BaseObject and gets its own slot.
        /// </summary>
        new ElectronicStatement GetItem(int index);
        /// <summary>
        /// False when the statement isn't in the list.
        /// </summary>
        bool Remove(ElectronicStatement statement);
    }

    [ComVisible(true)]
    [Guid("62162963-4787-4644-BC11-9137F0FBC91E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IExecuteOrder
    {
        /// <summary>
        /// ExecuteOrder casts both arguments to its own Connection and Account classes, so any
        /// other implementation of these interfaces throws InvalidCastException.
        /// </summary>
        void SetContext(IConnection connection, IAccount account);
        /// <summary>
        /// Result members read the last order passed to Execute and throw NullReferenceException
        /// before any order has run.
        /// </summary>
        bool HasMessageBeenSent { get; }
        string ResultMessages { get; }
        string WarningMessage { get; }
        string ErrorMessage { get; }
        int ResultCode { get; }
    }

    [ComVisible(true)]
    [Guid("6FD0C602-9661-4956-A599-D0B35CDB7D73")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IHoldingEntries : IBaseObjects
    {
        new int Count { get; }
        void Add(HoldingEntry entry);
        /// <summary>
        /// A typed GetItem; a stored item that isn't a HoldingEntry throws InvalidCastException.
        /// </summary>
        new HoldingEntry GetItem(int index);
    }

    [ComVisible(true)]
    [Guid("CC18AE00-3ED1-4B79-A292-D1E184FF1CDD")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IHoldingEntry : IBaseObject
    {
        /// <summary>
        /// In this interface only ValueAmount is declared with CURRENCY marshalling.
        /// </summary>
        decimal AccruedInterestAmount { get; }
        string AccruedInterestCurrencyCode { get; }
        int AccruedInterestDays { get; }
        DateTime DateOfPrice { get; }
        string DetailsNarrative { get; }
        string EntryIdentification { get; }
        string ExchangeFirstCurrency { get; }
        decimal ExchangeRate { get; }
        decimal ExchangeRateEx { get; }
        string ExchangeSecondCurrency { get; }
        string IdentificationOfSecurities { get; }
        decimal InitialPricePerUnitAmount { get; }
        string InitialPricePerUnitCurrencyCode { get; }
        decimal InterestRate { get; }
        string ISIN { get; }
        string WKN { get; }
        string PlaceOfPrice { get; }
        string PlaceOfSafeKeeping { get; }
        decimal PricePerUnitAmount { get; }
        string PricePerUnitCurrencyCode { get; }
        string PricePerUnitQualifier { get; }
        bool SecuritiesAvailable { get; }
        string SecuritiesAvailableQualifier { get; }
        string SecuritiesNotAvailableDetailsNarrative { get; }
        string SecuritiesNotAvailableUntilDate { get; }
        string SecuritiesQualifier { get; }
        decimal SecuritiesQuantity { get; }
        string SecuritiesType { get; }
        string SenderToReceiverInformation { get; }
        string TypeOfSafeKeeping { get; }
        /// <summary>
        /// Returned as a positive figure when the library's ValueAmount is negative.
        /// </summary>
        decimal ValueAmount
        {
            [return: MarshalAs(UnmanagedType.Currency)]
            get;
        }
        string ValueCurrencyCode { get; }
        DateTime ValueDate { get; }
    }

    [ComVisible(true)]
    [Guid("FD8134BE-1D6D-4C80-844C-56E8141693BE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IIbanConverter
    {
        /// <summary>
        /// CheckIban is synchronous; each Retrieve method blocks for up to 30 seconds.
        /// </summary>
        IbanConverterStatus CheckIban(string iban);
        IbanConverterResponse RetrieveAccountNumberAndBankCode(string iban);
        IbanConverterResponse RetrieveBicForBankCode(string bankcode);
        IbanConverterResponse RetrieveBicForIban(string iban);
        IbanConverterResponse RetrieveIbanAndBic(string bankcode, string accountnumber, string checkSumMethod);
    }

    [ComVisible(true)]
    [Guid("69665877-E27E-4FB5-902D-182AE4FFA54A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IIbanConverterResponse
    {
        string Iban { get; }
        string Bic { get; }
        string BankCode { get; }
        string AccountNumber { get; }
        /// <summary>
        /// Unspecified after a 30-second timeout or a BICUnknownError result.
        /// </summary>
        IbanConverterStatus Status { get; }
        bool Success { get; }
        string StatusMessage { get; }
    }
}
