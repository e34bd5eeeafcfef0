/*
 * Keeps an ordered, editable list of child signal segments together with a separate repeat count
 * (LoopCount). Indices arrive as ulong, are checked against the list size, then cast to int for
 * the private List. Null segments are rejected with a port exception before they reach the list.
 */
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    /// <summary>
    /// This class is proprietary for VeriStand when creating an ASAM XIL TestBench based on ASAM XIL TestBench.
    /// </summary>
    class ELNELIOLoopSegment : ELNELIOSignalSegment, ILoopSegment
    {
        /// <summary>
        /// A new loop starts with no child segments and a LoopCount of 0.
        /// </summary>
        public ELNELIOLoopSegment()
        {
            signalSegments = new List<ISignalSegment>();
            LoopCount = 0;
        }

        #region ILoopSegment Members

        /// <summary>
        /// Counts the child segments held, not the repetitions set in LoopCount.
        /// </summary>
        public ulong Count => (ulong)signalSegments.Count();

        /// <summary>
        /// loopCount property
        /// </summary>
        public ulong LoopCount { get; set; }

        public void Add(ISignalSegment segment)
        {
            if (segment == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("segment");
            }
            signalSegments.Add(segment);
        }

        public ISignalSegment GetByIndex(ulong index)
        {
            // Valid indices are 0 to Count-1; on an empty loop every index throws, and the
            // reported upper bound is -1.
            if (index >= (ulong)signalSegments.Count)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INDEX_OUT_OF_RANGE((long)index, signalSegments.Count - 1);
            }
            return signalSegments[(int)index];
        }

        public void Insert(ISignalSegment item, ulong index)
        {
            if (item == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("segment");
            }
            // Unlike GetByIndex, index == Count is allowed and appends: with 2 segments, index 2
            // appends, while index 3 throws and reports 2 as the limit.
            if (index > (ulong)signalSegments.Count)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INDEX_OUT_OF_RANGE((long)index, signalSegments.Count);
            }
            signalSegments.Insert((int)index, item);
        }

        public void RemoveAll()
        {
            signalSegments.Clear();
        }

        public ISignalSegment RemoveByIndex(ulong index)
        {
            if (index >= (ulong)signalSegments.Count)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INDEX_OUT_OF_RANGE((long)index, signalSegments.Count - 1);
            }
            // The segment is read before RemoveAt so it can be returned; later segments shift down
            // by one index.
            ISignalSegment signalSegment = signalSegments[(int)index];
            signalSegments.RemoveAt((int)index);
            return signalSegment;
        }

        public IEnumerator<ISignalSegment> GetEnumerator()
        {
            // Enumerates the live list, so changing the loop while enumerating makes the
            // enumerator throw InvalidOperationException.
            return signalSegments.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return signalSegments.GetEnumerator();
        }

        #endregion

        #region ISignalSegment Members

        public override SegmentTypes Type => SegmentTypes.Loop;

        #endregion

        #region Private members

        private List<ISignalSegment> signalSegments;

        #endregion
    }
}
