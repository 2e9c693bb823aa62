/*
 * Keeps an ordered list of BaseObject items for COM and .NET callers. Derived collections fill it
 * with Add and search it through GetBaseObjects. The indexer and GetItem reject indexes outside 0
 * to Count - 1 with ArgumentOutOfRangeException.
 */
namespace Lannetra.Components.OnlineBanking
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.BaseObjects")]
    [Guid("352386EF-D95A-4096-80C9-96FBB7198C26")]
    public class BaseObjects : IBaseObjects, System.Collections.Generic.IEnumerable<BaseObject>
    {
        private List<BaseObject> baseObjects = new List<BaseObject>();

        internal BaseObjects()
            : base()
        {
        }

        /// <summary>
        /// Exposes the live list rather than a copy, so changes made through it show in the
        /// collection.
        /// </summary>
        internal List<BaseObject> GetBaseObjects { get { return baseObjects; } }

        public BaseObject this[int index]
        {
            get
            {
                CheckIndex(index);
                return baseObjects[index];
            }
            set
            {
                CheckIndex(index);
                baseObjects[index] = value;
            }
        }

        public IEnumerator<BaseObject> GetEnumerator()
        {
            return baseObjects.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #region IBaseObjects Members

        public virtual int Count
        {
            get { return baseObjects.Count; }
        }

        /// <summary>
        /// Appends without checks, so null and duplicate items are accepted.
        /// </summary>
        public void Add(BaseObject baseObject)
        {
            baseObjects.Add(baseObject);
        }

        public BaseObject GetItem(int index)
        {
            CheckIndex(index);
            return baseObjects[index];
        }

        public void Clear()
        {
            baseObjects.Clear();
        }
        #endregion

        /// <summary>
        /// Valid indexes run from 0 to Count - 1: with three items, index 3 or -1 throws.
        /// </summary>
        private void CheckIndex(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "index must be in interval [0," + Count.ToString() + "]");
            }
        }
    }
}
