using DDBAC.Net;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.ExecuteOrder")]
    [Guid("82CE2791-97FA-4940-9430-ABF3D2A56181")]
    public class ExecuteOrder : IExecuteOrder
    {
        #region Public Methods
        /// <summary>
        /// Set context
        /// </summary>
        public void SetContext(IConnection connection, IAccount account)
        {
            // Casts to the concrete classes, so other implementations throw InvalidCastException.
            // Null passes through and is caught in Execute.
            Connection = (Connection)connection;
            Account = (Account)account;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// True if a message has been sent previously
        /// </summary>
        public bool HasMessageBeenSent
        {
            get
            {
                // BaseExecuteOrder is null before the first Execute. Until then the result
                // properties throw NullReferenceException.
                return BaseExecuteOrder.HasMessageBeenSent;
            }
        }

        /// <summary>
        /// Further messages
        /// </summary>
        public string ResultMessages
        {
            get
            {
                return BaseExecuteOrder.ResultMessages;
            }
        }

        /// <summary>
        /// Warning message of communication
        /// </summary>
        public string WarningMessage
        {
            get
            {
                return BaseExecuteOrder.WarningMessage;
            }
        }

        /// <summary>
        /// Error message of communication
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return BaseExecuteOrder.ErrorMessage;
            }
        }

        /// <summary>
        /// Result code of communication
        /// </summary>
        public int ResultCode
        {
            get
            {
                return BaseExecuteOrder.ResultCode;
            }
        }

        #endregion

        #region Private fields

		//Has teh payment already been executed
		protected bool Executed
		{
			get
			{
				// Latches: once true, it stays true even if BaseExecuteOrder later reports
				// otherwise.
				if (!IsExecuted && BaseExecuteOrder.IsExecuted)
				{
					IsExecuted = true;
				}

				return IsExecuted;
			}
		}

		//has the order been executed. Keept Status because BaseExecuteOrder.LastTransactionResult is volatile,
		//When BaseExecuteOrder.LastTransactionResult is the reference of the BaseExecuteOrder, the Order might be
		//executed but by chance another thread fetches fresh references and execution of this order is forgotton then.
		bool IsExecuted { get; set; }

        /// <summary>
        /// Execute an order
        /// </summary>
        /// <param name="parentWindow">Handle to parent window</param>
        /// <param name="order">Order to execute</param>
        /// <returns>True if successful</returns>
        public bool Execute(IntPtr parentWindow, BaseExecuteOrder order)
        {
            // SetContext must run first. A missing account is reported before a missing
            // connection.
            if (Account == null)
            {
                throw new DDBACException(BACErrorCodesV2.BAE_023);
            }
            if (Connection == null)
            {
                throw new DDBACException(BACErrorCodesV2.BAE_059);
            }

            // Stored before executing, so the result properties describe this order even when the
            // call fails.
            BaseExecuteOrder = order;
            var retVal = Account.BacAccount.ExecuteOrder(parentWindow, DDBAC.Net.Utilities.UserAborted, Connection.BAConnection, BaseExecuteOrder);

			// A snapshot taken right after execution, which Executed then keeps.
			IsExecuted = BaseExecuteOrder.IsExecuted;

            // A failure without an error message becomes an exception. A failure with one returns
            // false, so the caller reads ErrorMessage.
            if (!retVal && string.IsNullOrEmpty(ErrorMessage))
            {
                throw new DDBACException(BACErrorCodesV2.BAE_070);
            }
            return retVal;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Connection object
        /// </summary>
        private Connection Connection { get; set; }

        /// <summary>
        /// Account object
        /// </summary>
        protected Account Account { get; set; }

        /// <summary>
        /// Object for executing direct debit order transactions
        /// </summary>
        private BaseExecuteOrder BaseExecuteOrder;
        #endregion
    }
}
