/*
 * Holds an ordered list of bulk-copy column mappings on top of CollectionBase, so every Add and
 * Insert passes through the OnInsert override, which rejects a mapping that List.Contains already
 * finds. Each member that changes the list wraps its work in pdApi entry, data and exit calls
 * keyed by a fixed number for that member. Null checks run before the list is touched. The Add
 * overloads return the instance actually stored, so callers can keep it for later lookups or
 * removal.
 */
using System;
using System.Collections;

namespace U2.Data.Client
{
    using System.Text;

    public sealed partial class U2BulkCopyColumnMappingCollection : CollectionBase
    {
        /// <summary>
        /// Stores and returns the object produced by ShallowCopy, not the argument, so the returned
        /// mapping is the one actually held in the list.
        /// </summary>
        public U2BulkCopyColumnMapping Add(U2BulkCopyColumnMapping bulkCopyColumnMapping)
        {
            pdApiEntry(698);
            if (null == bulkCopyColumnMapping)
            {
                throw ADP.CollectionNullValue("bulkCopyColumnMapping", typeof(U2BulkCopyColumnMappingCollection), typeof(U2BulkCopyColumnMapping));
            }
            U2BulkCopyColumnMapping result = bulkCopyColumnMapping.ShallowCopy();
            pdApiData1(698, 10, PD_TYPE_STRING, 0, result.ToString());
            List.Add(result);
            pdApiExit(698);
            return result;
        }

        /// <summary>
        /// Builds the mapping from the source and destination pair, and List.Add still routes it
        /// through OnInsert, so a mapping equal to one already stored makes this throw.
        /// </summary>
        public U2BulkCopyColumnMapping Add(int src, int dest)
        {
            pdApiEntry(699);
            U2BulkCopyColumnMapping result = new U2BulkCopyColumnMapping(src, dest);
            pdApiData1(699, 10, PD_TYPE_STRING, 0, result.ToString());
            List.Add(result);
            pdApiExit(699);
            return result;
        }

        public U2BulkCopyColumnMapping Add(string src, int dest)
        {
            pdApiEntry(700);
            U2BulkCopyColumnMapping result = new U2BulkCopyColumnMapping(src, dest);
            pdApiData1(700, 10, PD_TYPE_STRING, 0, result.ToString());
            List.Add(result);
            pdApiExit(700);
            return result;
        }

        public U2BulkCopyColumnMapping Add(string src, string dest)
        {
            pdApiEntry(701);
            U2BulkCopyColumnMapping result = new U2BulkCopyColumnMapping(src, dest);
            pdApiData1(701, 10, PD_TYPE_STRING, 0, result.ToString());
            List.Add(result);
            pdApiExit(701);
            return result;
        }

        public U2BulkCopyColumnMapping Add(int src, string dest)
        {
            pdApiEntry(702);
            U2BulkCopyColumnMapping result = new U2BulkCopyColumnMapping(src, dest);
            pdApiData1(702, 10, PD_TYPE_STRING, 0, result.ToString());
            List.Add(result);
            pdApiExit(702);
            return result;
        }

        public bool Contains(U2BulkCopyColumnMapping inValue) {
            return List.Contains(inValue);
        }

        public void Clear() {
            pdApiEntry(703);
            base.Clear();
            pdApiExit(703);
        }

        public void CopyTo(U2BulkCopyColumnMapping[] array, int index) {
            InnerList.CopyTo(array, index);
        }

        public U2BulkCopyColumnMapping this[int index] {
            get {
                pdApiEntry1(712, PD_TYPE_SINT, 0, index);
                U2BulkCopyColumnMapping result = (U2BulkCopyColumnMapping)List[index];
                pdApiExit1(712, 0, PD_TYPE_STRING, 0, result.ToString());
                return result;
            }
            // Null is refused before the item is replaced, and an index outside 0 to Count-1
            // throws from the underlying list.
            set {
                pdApiEntry1(711, PD_TYPE_SINT, 0, index);
                if (null == value) {
                    throw ADP.CollectionNullValue("value", typeof(U2BulkCopyColumnMappingCollection), typeof(U2BulkCopyColumnMapping));
                }
                List[index] = value;
                pdApiExit1(711, 0, PD_TYPE_STRING, 0, value.ToString());
            }
        }

        public int IndexOf(U2BulkCopyColumnMapping inValue) {
            return List.IndexOf(inValue);
        }

        /// <summary>
        /// The index may range from 0 to Count inclusive. Null is refused here and a duplicate is
        /// refused by OnInsert, both before the list changes.
        /// </summary>
        public void Insert(int index, U2BulkCopyColumnMapping inValue) {
            pdApiEntry1(713, PD_TYPE_SINT, 0, index);
            if (null == inValue) {
                throw ADP.CollectionNullValue("bulkCopyColumnMapping", typeof(U2BulkCopyColumnMappingCollection), typeof(U2BulkCopyColumnMapping));
            }
            pdApiData1(713, 10, PD_TYPE_STRING, 0, inValue.ToString());
            List.Insert(index, inValue);
            pdApiExit(713);
        }

        public void Remove(U2BulkCopyColumnMapping inValue) {
            pdApiEntry(714);
            List.Remove(inValue);
            pdApiExit1(714, 0, PD_TYPE_SINT, 0, inValue.ToString());
        }

        /// <summary>
        /// CollectionBase throws ArgumentOutOfRangeException for an index outside 0 to Count-1.
        /// </summary>
        public void RemoveAt(int index) {
            pdApiEntry1(715, PD_TYPE_SINT, 0, index);
            base.RemoveAt(index);
            pdApiExit(715);
        }

        public override string ToString() {
            StringBuilder builder = new StringBuilder();
            builder.Append("{ ");
            foreach (U2BulkCopyColumnMapping copy in this) {
                builder.AppendFormat("({0}), ", copy.ToString());
            }
            // This removes the comma of the trailing ", " but keeps its space. For example,
            // mappings a and b give "{ (a), (b) }", and an empty collection gives "{ }".
            if (Count != 0) {
                builder.Remove(builder.Length - 2, 1);
            }
            builder.Append("}");
            return builder.ToString();
        }

        /// <summary>
        /// CollectionBase calls this before the item enters the list, so throwing here leaves the
        /// list unchanged. The error names the mapping's MatchingProperty and MatchingValue.
        /// </summary>
        protected override void OnInsert(int index, object inValue) {
            U2BulkCopyColumnMapping inValue2 = (U2BulkCopyColumnMapping)inValue;
            if (List.Contains(inValue2)) {
                throw ADP.CollectionUniqueValue(typeof(U2BulkCopyColumnMapping), inValue2.MatchingProperty, inValue2.MatchingValue);
            }
        }
    }
}
