/*
 * A typed list of TanMedium objects over the inherited storage; Contact.TanMedien builds one on
 * each read.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.TanMedien")]
    [Guid("C1B7CC2A-9681-44D1-89EA-686D9D4E3C57")]
    public class TanMedien : BaseObjects, ITanMedien
    {
        internal TanMedien()
        {
        }

        /// <summary>
        /// There is no range check here: an invalid index throws ArgumentOutOfRangeException from
        /// the list, and the setter replaces the item in place.
        /// </summary>
        public TanMedium this[int index]
        {
            get
            {
                return (TanMedium)GetBaseObjects[index];
            }
            set
            {
                GetBaseObjects[index] = value;
            }
        }

        public void Add(TanMedium tanMedium)
        {
            base.Add(tanMedium);
        }

        public TanMedium GetTanMedium(int index)
        {
            return (TanMedium)GetItem(index);
        }
    }
}
