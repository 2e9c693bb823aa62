/*
 * A typed list of HoldingEntry objects over the inherited BaseObjects storage, with a typed
 * GetItem.
 */
using DDBAC.Net;
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.HoldingEntries")]
    [Guid("ADA758E0-2FF4-11D7-A866-905E2AA3DD33")]
    public class HoldingEntries : BaseObjects, IHoldingEntries
    {
        internal HoldingEntries() { }

        public int Count
        {
            get
            {
                return GetBaseObjects.Count;
            }
        }

        public void Add(HoldingEntry entry)
        {
			base.Add(entry);
        }

        public HoldingEntry GetItem(int index)
        {
            // Casts the stored item, so an entry added through the base Add that isn't a
            // HoldingEntry throws InvalidCastException here.
            return (HoldingEntry)GetBaseObjects[index];
        }
    }
}
