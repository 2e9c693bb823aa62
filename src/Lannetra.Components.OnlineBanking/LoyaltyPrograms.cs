using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// List of <see cref="LoyaltyProgram"/>
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.LoyaltyPrograms")]
    [Guid("A1E4351A-2B6D-46DB-ADE1-739145AE2413")]
    public class LoyaltyPrograms : BaseObjects, ILoyaltyPrograms
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoyaltyPrograms"/> class.
        /// </summary>
        internal LoyaltyPrograms()
        { }

        /// <summary>
        /// Adds the specified loyalty program.
        /// </summary>
        /// <param name="program">The loyalty program to add.</param>
        public void Add(LoyaltyProgram program) { base.Add(program); }

        /// <summary>
        /// Gets the <see cref="LoyaltyProgram"/> at the specified index.
        /// </summary>
        /// <value>
        /// The <see cref="LoyaltyProgram"/>.
        /// </value>
        /// <param name="index">The index.</param>
        /// <returns>Retrieved <see cref="LoyaltyProgram"/> instance.</returns>
        public LoyaltyProgram GetLoyaltyProgram(int index)
        {
            // Add here accepts only LoyaltyProgram, which keeps this cast valid for items added
            // through it. Another type at the index throws InvalidCastException.
            return (LoyaltyProgram)base.GetItem(index);
        }
    }
}
