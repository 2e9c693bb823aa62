/*
 * Typed collection of ElectronicStatement objects kept in the BaseObjects storage: Add and GetItem
 * pass through to the base, with GetItem casting the stored item back, while Remove works directly
 * on the list that GetBaseObjects returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Alle elektronische Kontoauszuge
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("7641F2A8-DDBF-4235-BA2B-F64C0DF80027")]
    [ProgId("OnlineBanking.ElectronicStatements")]
    public class ElectronicStatements : BaseObjects, IElectronicStatements
    {
        public override int Count
        {
            get { return base.Count; }
        }

        public void Add(ElectronicStatement statement)
        {
            base.Add(statement);
        }

        /// <summary>
        /// Declared with new, so this hides the base GetItem: a caller holding a BaseObjects
        /// reference gets the untyped version.
        /// </summary>
        public new ElectronicStatement GetItem(int index)
        {
            return (ElectronicStatement)base.GetItem(index);
        }

        public bool Remove(ElectronicStatement statement)
        {
            return GetBaseObjects.Remove(statement);
        }
    }
}
