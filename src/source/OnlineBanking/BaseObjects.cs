/*
 * Holds an ordered, growable list of BaseObject items. Typed collections such as Accounts,
 * Contacts and TanMedien derive from it and cast their items out of it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.BaseObjects")]
    [Guid("28144D77-94AB-407F-819C-B81D650E25A5")]
    public class BaseObjects : IBaseObjects
    {
        /// <summary>
        /// Returns the live list, not a copy, so a subclass that adds, removes or replaces through
        /// it changes Count and enumeration here.
        /// </summary>
        internal IList<BaseObject> GetBaseObjects
        {
            get
            {
                return baseObjects;
            }
        }

        public BaseObjects()
        {
            baseObjects = new List<BaseObject>();
        }

        public int Count
        {
            get
            {
                return baseObjects.Count;
            }
        }

        public void Add(BaseObject statement)
        {
            baseObjects.Add(statement);
        }

        public BaseObject GetItem(int index)
        {
            // There is no range check here: an index outside 0 to Count - 1 throws
            // ArgumentOutOfRangeException from the list.
            return baseObjects[index];
        }

        public void Clear()
        {
            baseObjects.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return baseObjects.GetEnumerator();
        }

        private IList<BaseObject> baseObjects;
    }
}
