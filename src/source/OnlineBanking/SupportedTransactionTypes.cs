/*
 * A list of transaction-type strings with range-checked access and a case-insensitive prefix
 * search, which Exist uses.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.SupportedTransactionTypes")]
    [Guid("45B32C4A-B093-4F2B-838E-BFAECA6A5ADE")]
    public class SupportedTransactionTypes : ISupportedTransactionTypes, IEnumerable<string>
    {
        /// <summary>
        /// Get and set both reject indexes outside 0 to Count - 1 with ArgumentOutOfRangeException.
        /// </summary>
        public string this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException("index", index, "index must be in interval [0," + Count.ToString() + "]");
                }

                return types[index];
            }
            set
            {
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException("index", index, "index must be in interval [0," + Count.ToString() + "]");
                }

                types[index] = value;
            }
        }

        public IEnumerator<string> GetEnumerator()
        {
            return this.types.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public int Count { get { return types.Count; } }

        public void Clear()
        {
            types.Clear();
        }

        internal bool FindMatch(string type)
        {
            // True when a stored type starts with the search text, ignoring case under the
            // invariant culture.
            return type.StartsWith(_typeSearch, StringComparison.InvariantCultureIgnoreCase);
        }

        public bool Exist(string type)
        {
            var search = new Predicate<string>(FindMatch);

            // The search text travels through the _typeSearch field because FindMatch is a
            // Predicate that takes only the element. The field is reset to empty afterwards.
            _typeSearch = type;
            int index = types.FindIndex(search);
            _typeSearch = string.Empty;

            // For example, with "SEPA-Transfer" stored, Exist("sepa") is true but
            // Exist("SEPA-Transfer-X") is false. Exist("") is true for any non-empty list, and
            // Exist(null) throws from StartsWith.
            if (index >= 0)
                return true;

            return false;
        }

        public void Add(string type)
        {
            types.Add(type);
        }

        /// <summary>
        /// Same check and result as the get indexer.
        /// </summary>
        public string GetType(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "index must be in interval [0," + Count.ToString() + "]");
            }
            return this.types[index];
        }

        private List<string> types = new List<string>();

        private string _typeSearch = string.Empty;
    }
}
