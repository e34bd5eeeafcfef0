/*
 * Ordered list of signal segments plus a loop count, forming a segment-based signal description.
 * Add appends, and Insert places a segment at any position up to the current count. The
 * index-based getter and remover check the index before casting it to int. Null segments are
 * refused, duplicates are allowed, and LoopCount starts at 1 and never drops below it.
 */
using System.Collections;
using System.Collections.Generic;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
	/// <summary>
	/// signal description signal
	/// </summary>
	internal class ELNELIOSegmentSignalDescription : ELNELIOSignalDescription, ASAM.XIL.Interfaces.Testbench.Common.Signal.ISegmentSignalDescription
	{
        #region FIELDS
        private List<ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalSegment> signalSegments;
		private ulong loopCount;
        #endregion

        #region CONSTRUCTORS
        public ELNELIOSegmentSignalDescription()
        {
            signalSegments = new List<ISignalSegment>();
            // Goes through the setter, so the default passes the same range check as values set by
            // callers.
            LoopCount = 1;
        }
        #endregion
 
        #region PROPERTIES
        public ulong Count
        {
            get { return (ulong) signalSegments.Count; }
        }

        public ulong LoopCount
        {
            get
            {
                return loopCount;
            }
            set
            {
                // For an unsigned value this only rejects 0; 1 and anything above is accepted.
                if (value < 1)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("Loop count", "[1, MAX(ulong)]");
                }
                loopCount = value;
            }
        }
        #endregion
 
        #region METHODS
        public void Add(ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalSegment segment)
        {
            if (segment == null)
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("segment");
            
            signalSegments.Add(segment);
        }
        
        public ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalSegment GetByIndex(ulong index)
        {
            // The index is checked before the int cast, so the cast cannot overflow. With 3
            // segments, index 3 throws and reports 2 as the highest valid index; on an empty list
            // it reports -1.
            if (index >= (uint)signalSegments.Count)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INDEX_OUT_OF_RANGE(
                    (long) index,
                    signalSegments.Count - 1);
            }

            return signalSegments[(int) index];
        }
        
        public void Insert(ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalSegment item, ulong index)
        {
            if (item == null)
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("item");
            
            // Uses > instead of >= so an index equal to the count appends. With 3 segments, Insert
            // at 3 adds a fourth at the end, while 4 throws.
            if (index > (uint)signalSegments.Count)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INDEX_OUT_OF_RANGE((long)index, signalSegments.Count);
            }           
            signalSegments.Insert((int)index, item);
        }
 
        public void RemoveAll()
        {
            signalSegments.Clear();
        }
        
        public ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalSegment RemoveByIndex(ulong index)
        {
            if (index >= (uint)signalSegments.Count)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INDEX_OUT_OF_RANGE(
                    (long) index,
                    signalSegments.Count - 1);
            }
            
            // Reads the segment before RemoveAt so it can be returned after the later elements
            // shift down by one.
            ISignalSegment removedSegment = signalSegments[(int) index];
            signalSegments.RemoveAt((int) index);

            return removedSegment;
        }

        public IEnumerator<ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalSegment> GetEnumerator()
        {
		    // Returns the list's own enumerator, so changing the segments while enumerating makes
		    // the enumeration fail.
		    return signalSegments.GetEnumerator();
        }

		IEnumerator IEnumerable.GetEnumerator()		
        {
			return signalSegments.GetEnumerator();
		}        
 
        #endregion
	}
}
