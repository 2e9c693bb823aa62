using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Class representing a loyalty program.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.LoyaltyProgram")]
    [Guid("90E9652B-13B9-462B-984D-7F80C77BF668")]
    public class LoyaltyProgram : BaseObject, ILoyaltyProgram
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoyaltyProgram"/> class.
        /// </summary>
        /// <param name="bankcode">Bank code of card issuer</param>
        /// <param name="name">Name of the loyalty program</param>
        /// <param name="connectionBankcode">Bank code of the bank with which the connection was established.</param>
        internal LoyaltyProgram(string bankcode, string name, string connectionBankcode)
        {
            // Values are fixed at construction; the properties have no setters.
            Bankcode = bankcode;
            Name = name;
            // May differ from Bankcode, since the card issuer and the connected bank are stored
            // separately.
            ConnectionBankcode = connectionBankcode;
        }

        /// <summary>
        /// Gets the bank code.
        /// </summary>
        /// <value>
        /// The bank code.
        /// </value>
        public string Bankcode { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name of the loyalty program.
        /// </value>
        public string Name { get; }

        /// <summary>
        /// Gets the bank code of the bank with which the connection was established.
        /// </summary>
        /// <value>
        /// The bank code.
        /// </value>
        public string ConnectionBankcode { get; }

        #region Public methods

        public override string ToString()
        {
            // Bankcode "12345678" with Name "Bonus" gives "12345678 (Bonus)". A null part becomes
            // empty text.
            return Bankcode + " (" + Name + ")";
        }
        #endregion
    }
}
