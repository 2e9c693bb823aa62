/*
 * Shared shape of the retrieval strategies. The caller sets ElectronicStatement and Format, then
 * calls GetParameter, GetOrder and, after execution, EvaluateResult. The defaults report no
 * support and build nothing.
 */
namespace Lannetra.Components.OnlineBanking
{
    abstract class RetrieveElectronicStatementBase
    {
        #region Properites

        internal ElectronicStatement ElectronicStatement { get; set; }
        internal ElectronicStatementFormat Format { get; set; }

        #endregion

        /// <summary>
        /// esp is filled on the first GetParameter call and reused; EvaluateResult reads
        /// ReceiptRequired from it.
        /// </summary>
        protected ElectronicStatementParameter esp;
        /// <summary>
        /// order is set by GetOrder so that EvaluateResult can read its response.
        /// </summary>
        protected DDBAC.Net.BACTransactionBase order;

        internal virtual bool IsSupported(Account account)
        {
            return false;
        }

        internal virtual ElectronicStatementParameter GetParameter(Account account)
        {
            return null;
        }

        internal virtual DDBAC.Net.BACTransactionBase GetOrder(Account account)
        {
            return null;
        }

        internal virtual bool EvaluateResult()
        {
            return false;
        }
    }
}
