/*
 * Exposes the bank's electronic-statement parameters as read-only flags. They cover whether
 * statements are offered, whether a specific statement can be requested, which formats exist and
 * whether a receipt is required.
 */
using DDBAC.Net.FinTS.Parameters;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	[ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.ElectronicStatementParameter")]
	[Guid("C98ABBC3-8D61-4485-AEFD-F79357AAFC37")]
	[ComVisible(true)]
	public class ElectronicStatementParameter : IElectronicStatementParameter
	{
		/// <summary>
		/// Must be assigned inside the assembly before any flag is read; an unset parameter makes
		/// each getter throw NullReferenceException.
		/// </summary>
		internal D_S_ParameterElektronischerKontoauszug ParameterElectKontoauszug { get; set; }

		public bool Supported
		{
			get
			{
				return ParameterElectKontoauszug.Supported;
			}
		}

		public bool SpecificStatementSupported
		{
			get
			{
				return ParameterElectKontoauszug.SpecificStatementSupported;
			}
		}

		public bool PdfFormat
		{
			get
			{
				return ParameterElectKontoauszug.PdfFormat;
			}
		}

		public bool MT940Format
		{
			get
			{
				return ParameterElectKontoauszug.MT940Format;
			}
		}

		public bool ReceiptRequired
		{
			get
			{
				return ParameterElectKontoauszug.ReceiptRequired;
			}
		}
	}
}
