/*
 * Lists the electronic statements for an account in three ways: by format, by a last retrieval
 * date, or by last year and number plus format. Each Retrieve variant returns a bool. Results are
 * read through Format, LastRetrievalDate, StatementNumber, StatementYear and the
 * ElectronicStatements collection. The capability checks IsSupported, SupportsHKKAU, SupportsDKKAU
 * and SupportsDirectRetrieval take the account as an argument. The Retrieve calls take none and
 * rely on SetContext.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("23D96CA8-EDBD-47A9-8D10-C05BCBD8F60E"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRetrieveElectronicStatementsList : IExecuteOrder
    {
        void SetContext(IConnection connection, IAccount account);

        bool Retrieve(IntPtr parentWindow, ElectronicStatementFormat format);

        bool RetrieveByDateRange(IntPtr parentWindow, DateTime lastRetrievalDate);

        bool RetrieveByYearNumberRange(IntPtr parentWindow, int lastYear, int lastNumber, ElectronicStatementFormat format);

        ElectronicStatementFormat Format { get; }

        DateTime LastRetrievalDate { get; }

        int StatementNumber { get; }

        int StatementYear { get; }

        ElectronicStatements ElectronicStatements { get; }

        bool IsSupported(Account account);

        bool SupportsHKKAU(Account account);

        bool SupportsDKKAU(Account account);

        bool SupportsDirectRetrieval(Account account);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }
    }
}
