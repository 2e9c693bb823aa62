using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// This interface provides all functions and parameters for the retrieving of the user's TransferAccounts.
	/// </summary>
	[Guid("E8C19669-822E-43FB-8BCD-E1EC22533570"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITransferAccounts
		: IExecuteOrder
	{
		/// <summary>
		/// Binds the Connection and Account.
		/// 
		/// <see cref="SetContext" /> must be called before method <see cref="Retrieve" />. 
		/// </summary>
		/// <param name="connection">The connection from which you want to retrieve your transfer accounts.</param>
		/// <param name="account">The account instance to which context the transfer accounts
		/// would be retrieved.</param>
		void SetContext( IConnection connection, IAccount account );


		/// <summary>
		/// Get the TransferAccounts from the bank. If the proceeding was performed successfully, then all transfer accounts are contained
		/// in the list of this instance.
		/// </summary>
		/// <param name="parentWindow">the handle to the parent window.<br/>
		/// This handle is required for Windows program flow.<br/>
		/// The method <see cref="Retrieve" /> unfortunately implies a dialog for some banks.
		/// </param>
		/// <returns>
		/// <c>True</c> if the transfer accounts could be retrieved;<br/>
		/// otherwise <c>False</c>
		/// </returns>
		bool Retrieve( IntPtr parentWindow );

		/// <summary>
		/// The number of transfer account elements in the list is indicated.
		/// </summary>
		int Count
		{
			// Count only reflects the bank's list after Retrieve has returned True, and Retrieve
			// needs SetContext to have been called first.
			get;
		}

		/// <summary>
		/// Returns a TransferAccount object of the transfer-accounts
		/// </summary>
		/// <param name="index">the index position of the list element</param>
		/// <returns>
		/// The TransferAccount object at the indicated position <paramref name="index"/> 
		/// </returns>
		TransferAccount GetTransferAccount( int index );

		/// <summary>
		/// <c>True</c> when the request to the bank has got out;<br/>
		/// <c>False</c> otherwise
		/// </summary>
		bool HasMessageBeenSent
		{
			// When Retrieve returns False, check this flag before reading the result properties
			// below. It shows whether the failure happened before the request went out to the
			// bank.
			get;
		}

		/// <summary>
		/// Error messages and warnings returned by the bank as a return value of the last proceeding;<br/>
		/// a blank string, that means ’empty string’, if the proceeding was completed
		/// successfully without errors or warnings
		/// </summary>
		string ResultMessages
		{
			// ResultMessages covers both errors and warnings, while WarningMessage and
			// ErrorMessage split them. On success they are empty strings, so test for empty text
			// rather than null.
			get;
		}

		/// <summary>
		/// Only in the case of warnings, informational messages returned by the bank as a return value of the last proceeding;<br/>
		/// a blank string, that means ’empty string’, if the proceeding was completed successfully without errors or warnings
		/// </summary>
		string WarningMessage
		{
			get;
		}

		/// <summary>
		/// Error messages returned by the bank as a return value of the last proceeding;<br/>
		/// a blank string, that means ’empty string’, if the proceeding was completed
		/// successfully without errors or warnings
		/// </summary>
		string ErrorMessage
		{
			get;
		}

		/// <summary>
		/// The numerical error code (so-called return code, return value) returned by
		/// the bank as a return value of the last proceeding.
		/// </summary>
		int ResultCode
		{
			// An int code, read together with the message properties above. Keep this as the last
			// slot in the vtable order.
			get;
		}
	}
}
