/*
 * A typed list of ElectronicStatement objects over the inherited BaseObjects storage.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.ElectronicStatements")]
    [Guid("093C5DBD-6630-40C9-B2EA-7668333A555B")]
    public class ElectronicStatements : BaseObjects, IElectronicStatements
    {
        internal ElectronicStatements()
        { 
        }

        public int Count
        {
            get
            {
                return GetBaseObjects.Count;
            }
        }

        public void Add(ElectronicStatement statement)
        {
            base.Add(statement);
        }

        /// <summary>
        /// Hides the base GetItem to return the typed statement. An index outside 0 to Count - 1
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public ElectronicStatement GetItem(int index)
        {
            return (ElectronicStatement)GetBaseObjects[index];
        }

        public bool Remove(ElectronicStatement statement)
        {
            // False when the statement isn't in the list; only the first equal entry is removed.
            return GetBaseObjects.Remove(statement);
        }
    }
}
