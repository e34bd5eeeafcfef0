/*
 * Helpers for validating signal descriptions: a range test for constant symbols, and a cycle check
 * over the graph that signal generators, signal descriptions, segments and symbols form. HasCycle
 * is a depth-first walk. It dispatches on the runtime type of each object, and the
 * HasCycleInternal overloads pass each child (sub-signals, segments, parameter symbols) back to
 * HasCycle. A shared stack holds the chain of ancestors of the object being visited, and meeting
 * an object that is already on that chain means there is a loop. The ThrowIfHasCycle wrappers
 * start the walk with an empty stack and turn a true result into DependenciesCycleException.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using NationalInstruments.VeriStand;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal
{
    internal static class SignalUtilities
    {
        /// <summary>
        /// Only constant symbols are tested; a null, signal or string symbol counts as in range.
        /// Bounds are inclusive: with minValue 0 and maxValue 10, a value of 10 gives false and
        /// 10.5 gives true. A NaN value fails both comparisons, so it also gives false.
        /// </summary>
        public static bool SymbolIsOutOfRange(ISymbol symbol, double minValue, double maxValue)
        {
            IConstSymbol constSymbol = symbol as IConstSymbol;
            if (constSymbol != null && (constSymbol.Value < minValue || constSymbol.Value > maxValue))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function detects circular references in signals. If the dependency of any of the signals
        /// is corrupt, that results in cyclical dependency and this function throws an exception.
        /// </summary>
        /// <param name="signal">The signal to be checked for cyclical dependency</param>
        public static void ThrowIfHasCycle(ISignalDescription signal)
        {
            // A null stack lets HasCycle create it, so each call starts with no ancestors.
            Stack<object> stackContainer = null;
            if (HasCycle(signal, ref stackContainer))
                throw new DependenciesCycleException();
        }

        /// <summary>
        /// This function detects circular references in a signal description set. If the dependency of any of the signals
        /// is corrupt, that results in cyclical dependency and this function throws an exception.
        /// </summary>
        /// <param name="signals">The signals to be checked for cyclical dependency</param>
        public static void ThrowIfHasCycle(IEnumerable<ISignalDescription> signals)
        {
            Stack<object> stackContainer = null;
            // The set itself is pushed as the first ancestor before its signals are walked.
            if (HasCycle(signals, ref stackContainer))
                throw new DependenciesCycleException();
        }

        /// <summary>
        /// This function detects circular references in signals. If the dependency of any of the signals
        /// is corrupt, that results in cyclical dependency and this function returns true.
        /// </summary>
        /// <param name="theObject">The signal to be checked for cyclical dependency</param>
        /// <param name="parents">Container of all the parents of the currently analysed signal.</param>
        public static bool HasCycle(object theObject, ref Stack<object> parents)
        {
            // An absent reference, such as an unset parameter, ends the branch without being
            // pushed.
            if (theObject == null)
                return false;

            if (parents == null)
                parents = new Stack<object>();
            
            // The stack holds only the current path, not every object seen. A signal reached twice
            // along different branches, say an operation whose left and right are both B, is
            // therefore not a cycle. Only an object that is still its own ancestor is. Membership
            // uses Equals in a linear scan.
            if (parents.Contains(theObject))
                return true;

            parents.Push(theObject);

            // Branches are tried in order and the first matching interface wins, which matters for
            // an object that implements more than one of them.
            if (theObject is ISignalGenerator)
            {
                if (HasCycleInternal((ISignalGenerator)theObject, ref parents))
                    return true;
            }

            else if (theObject is IEnumerable<ISignalDescription>)
            {
                if (HasCycleInternal((IEnumerable<ISignalDescription>)theObject, ref parents))
                    return true;
            }
            else if (theObject is IOperationSignalDescription)
            {
                if (HasCycleInternal((IOperationSignalDescription)theObject, ref parents))
                    return true;
            }
            else if (theObject is ISegmentSignalDescription)
            {
                if (HasCycleInternal((ISegmentSignalDescription)theObject, ref parents))
                    return true;
            }

            else if (theObject is IConstSegment)
            {
                if (HasCycleInternal((IConstSegment)theObject, ref parents))
                    return true;
            }
            
            else if (theObject is IExpSegment)
            {
                if (HasCycleInternal((IExpSegment)theObject, ref parents))
                    return true;
            }
            
            else if (theObject is ILoopSegment)
            {
                if (HasCycleInternal((ILoopSegment)theObject, ref parents))
                    return true;
            }
            
            else if (theObject is INoiseSegment)
            {
                if (HasCycleInternal((INoiseSegment)theObject, ref parents))
                    return true;
            }
            
            else if (theObject is IOperationSegment)
            {
                if (HasCycleInternal((IOperationSegment)theObject, ref parents))
                    return true;
            }
            
            else if (theObject is IPulseSegment)
            {
                if (HasCycleInternal((IPulseSegment)theObject, ref parents))
                    return true;
            }
            
            else if (theObject is IRampSegment)
            {
                if (HasCycleInternal((IRampSegment)theObject, ref parents))
                    return true;
            }
            
            else if (theObject is IRampSlopeSegment)
            {
                if (HasCycleInternal((IRampSlopeSegment)theObject, ref parents))
                    return true;
            }
            
            else if (theObject is ISawSegment)
            {
                if (HasCycleInternal((ISawSegment)theObject, ref parents))
                    return true;
            }
            
            else if (theObject is ISineSegment)
            {
                if (HasCycleInternal((ISineSegment)theObject, ref parents))
                    return true;
            }
            
            else if (theObject is ISignalSymbol)
            {
                // A signal symbol is the link that can close a loop. If signal A has a constant
                // segment whose value is a symbol pointing back to A, then A, the segment and the
                // symbol are on the stack, and the nested call finds A there and returns true.
                if (HasCycle(((ISignalSymbol)theObject).Signal, ref parents))
                    return true;
            }
            
            else if (theObject is IConstSymbol
                        || theObject is IStringSymbol
                        || theObject is IIdleSegment
                        || theObject is IDataFileSegment
                        || theObject is ISignalValueSegment)
            {
                // Leaf types have no children; they are popped so that later siblings do not see
                // them as ancestors.
                parents.Pop();
                return false;
            }
            else
            {
                // Any type not listed above is rejected rather than treated as a leaf, so a new
                // segment or symbol kind must be added here.
                throw new UnexpectedErrorException();
            }
            // Popping after a clean walk of the children keeps the stack equal to the path;
            // without it, the second reference to B in the example above would be reported as a
            // cycle. On a true result the stack is left as is, since the walk stops there.
            parents.Pop();
            return false;
        }

        private static bool HasCycleInternal(ISignalGenerator signalGenerator, ref Stack<object> parents)
        {
            // A generator with no description set has nothing to walk.
            if (signalGenerator.SignalDescriptionSet == null)
                return false;
            return HasCycleInternal(signalGenerator.SignalDescriptionSet, ref parents);
        }

        private static bool HasCycleInternal(IEnumerable<ISignalDescription> signalDescriptionSet, ref Stack<object> parents)
        {
            // Stops at the first signal that reports a cycle.
            foreach (ISignalDescription signal in signalDescriptionSet)
            {
                if (HasCycle(signal, ref parents))
                    return true;
            }
            return false;
        }

        private static bool HasCycleInternal(IOperationSignalDescription signal, ref Stack<object> parents)
        {
            // An operation signal depends on both operands, and either one may loop back.
            if (HasCycle(signal.LeftSignal, ref parents))
                return true;
            if (HasCycle(signal.RightSignal, ref parents))
                return true;
            return false;
        }

        private static bool HasCycleInternal(ISegmentSignalDescription signal, ref Stack<object> parents)
        {
            // A segment signal is enumerated as its segments, each walked in turn.
            foreach (ISignalSegment segment in signal)
            {
                if (HasCycle(segment, ref parents))
                    return true;
            }
            return false;
        }

        private static bool HasCycleInternal(IConstSegment segment, ref Stack<object> parents)
        {
            // Segment parameters are symbols: constant and string symbols end the walk, while
            // signal symbols lead on to another signal.
            return HasCycle(segment.Value, ref parents);
        }

        private static bool HasCycleInternal(IExpSegment segment, ref Stack<object> parents)
        {
            if (HasCycle(segment.Start, ref parents))
                return true;
            if (HasCycle(segment.Stop, ref parents))
                return true;
            if (HasCycle(segment.Tau, ref parents))
                return true;
            return false;
        }

        private static bool HasCycleInternal(ILoopSegment loopSegment, ref Stack<object> parents)
        {
            // A loop segment is enumerated as its nested segments, which may themselves be loops.
            foreach (ISignalSegment signalSegment in loopSegment)
            {
                if (HasCycle(signalSegment, ref parents))
                    return true;
            }
            return false;
        }

        private static bool HasCycleInternal(INoiseSegment segment, ref Stack<object> parents)
        {
            if (HasCycle(segment.Mean, ref parents))
                return true;
            if (HasCycle(segment.Sigma, ref parents))
                return true;
            return false;
        }

        private static bool HasCycleInternal(IOperationSegment segment, ref Stack<object> parents)
        {
            // The operands of an operation segment are segments, so the walk stays at segment
            // level.
            if (HasCycle(segment.LeftSegment, ref parents))
                return true;
            if (HasCycle(segment.RightSegment, ref parents))
                return true;
            return false;
        }

        private static bool HasCycleInternal(IPulseSegment segment, ref Stack<object> parents)
        {
            // Every parameter symbol is checked, since any of them may be a signal symbol.
            if (HasCycle(segment.Amplitude, ref parents))
                return true;
            if (HasCycle(segment.DutyCycle, ref parents))
                return true;
            if (HasCycle(segment.Offset, ref parents))
                return true;
            if (HasCycle(segment.Period, ref parents))
                return true;
            if (HasCycle(segment.Phase, ref parents))
                return true;
            return false;
        }
        private static bool HasCycleInternal(IRampSegment segment, ref Stack<object> parents)
        {
            if (HasCycle(segment.Start, ref parents))
                return true;
            if (HasCycle(segment.Stop, ref parents))
                return true;
            return false;
        }

        private static bool HasCycleInternal(IRampSlopeSegment segment, ref Stack<object> parents)
        {
            if (HasCycle(segment.Offset, ref parents))
                return true;
            if (HasCycle(segment.Slope, ref parents))
                return true;
            return false;
        }

        private static bool HasCycleInternal(ISawSegment segment, ref Stack<object> parents)
        {
            if (HasCycle(segment.Amplitude, ref parents))
                return true;
            if (HasCycle(segment.DutyCycle, ref parents))
                return true;
            if (HasCycle(segment.Offset, ref parents))
                return true;
            if (HasCycle(segment.Period, ref parents))
                return true;
            if (HasCycle(segment.Phase, ref parents))
                return true;
            return false;
        }

        private static bool HasCycleInternal(ISineSegment segment, ref Stack<object> parents)
        {
            if (HasCycle(segment.Amplitude, ref parents))
                return true;
            if (HasCycle(segment.Offset, ref parents))
                return true;
            if (HasCycle(segment.Period, ref parents))
                return true;
            if (HasCycle(segment.Phase, ref parents))
                return true;
            return false;
        }
    }
}
