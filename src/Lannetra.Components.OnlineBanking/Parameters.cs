using System.Collections.Generic;
using System.Runtime.InteropServices;

using DDBAC.Net;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// A list of parameters queried by the bank.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.Parameters")]
    [Guid("DAC18F27-7C1F-4450-9C8B-82CCE6AD922A")]
    public class Parameters : BaseObjects, IParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Parameters"/> class.
        /// </summary>
        internal Parameters() { }

        /// <summary>
        /// Adds the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void Add(Parameter parameter) { base.Add(parameter); }

        /// <summary>
        /// Gets the <see cref="Parameter"/> at the specified index.
        /// </summary>
        /// <value>
        /// The <see cref="Parameter"/>.
        /// </value>
        /// <param name="index">The index.</param>
        /// <returns>A <see cref="Parameter"/> object.</returns>
        public Parameter GetParameter(int index)
        {
            return (Parameter)base.GetItem(index);
        }

        /// <summary>
        /// Gets the <see cref="Parameter"/> with the specified ID.
        /// </summary>
        /// <value>
        /// The <see cref="Parameter"/>.
        /// </value>
        /// <param name="id">The ID.</param>
        /// <returns>A <see cref="Parameter"/> object.</returns>
        public Parameter GetParameter(string id)
        {
            // Uses case-sensitive ordinal string equality on ID. An item that is not a Parameter
            // throws NullReferenceException in the lambda.
            return (Parameter)GetBaseObjects.Find(x => (x as Parameter).ID == id);
        }

        /// <summary>
        /// Deletes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Always true.</returns>
        public bool Delete(Parameter parameter)
        {
            // Returns true even when the parameter was not in the list.
            GetBaseObjects.Remove(parameter);

            return true;
        }

        /// <summary>
        /// Builds a new list on each access. Its items are the same BACContactParameter objects, so
        /// changing them changes these Parameters.
        /// </summary>
        internal List<BACContactParameter> GetBacParameters
        {
            get
            {
                List<BACContactParameter> bacParameters = new List<BACContactParameter>();

                foreach (Parameter p in this.GetBaseObjects) bacParameters.Add(p.BacParameter);

                return bacParameters;
            }
        }
    }
}
