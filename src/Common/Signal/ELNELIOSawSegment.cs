/*
 * Saw-shaped segment of a segment signal whose parameters are symbols checked as they are
 * assigned. Duration must be a constant above zero. DutyCycle, Period and Phase reject null, and
 * when they hold a constant symbol its value is range-checked, while a non-constant symbol is
 * stored without a value check. Amplitude, Offset and StopTrigger take any value. Type always
 * reports Saw, so consumers can tell this segment from other kinds.
 */
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
	internal class ELNELIOSawSegment : ELNELIOSignalSegment, ASAM.XIL.Interfaces.Testbench.Common.Signal.ISawSegment
	{
        #region FIELDS
        private ASAM.XIL.Interfaces.Testbench.Common.Symbol.IConstSymbol duration;
		private ASAM.XIL.Interfaces.Testbench.Common.Symbol.ISymbol dutyCycle;
		private ASAM.XIL.Interfaces.Testbench.Common.Symbol.ISymbol period;
		private ASAM.XIL.Interfaces.Testbench.Common.Symbol.ISymbol phase;
		#endregion

		#region PROPERTIES
		public ASAM.XIL.Interfaces.Testbench.Common.Symbol.ISymbol Amplitude { get;set;}
		public ASAM.XIL.Interfaces.Testbench.Common.Symbol.IConstSymbol Duration
		{
			get
			{
				return duration;
			}
			set
			{
                // A null duration or one of 0 or below fails, so a constant 0.0 throws while 0.001
                // is kept.
                if (value == null || value.Value <= 0)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_INVALID_DURATION();
                }
				duration = value;
			}
		}
		public ASAM.XIL.Interfaces.Testbench.Common.Symbol.ISymbol DutyCycle
		{
			get
			{
				return dutyCycle;
			}
			set
			{
				// The as-cast gives null for symbols that are not constants, so only constants are
				// range-checked: a constant 1.2 throws, while 0.5 or exactly 1.0 is kept.
				IConstSymbol constSy = value as IConstSymbol;
				if (value == null ||
					(constSy != null  &&
					  (constSy.Value<0.0 ||  constSy.Value> 1.0)))
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("DutyCycle", "[0.0, 1.0]");
                
				dutyCycle = value;
			}
		}
		public ASAM.XIL.Interfaces.Testbench.Common.Symbol.ISymbol Offset { get;set;}
		public ASAM.XIL.Interfaces.Testbench.Common.Symbol.ISymbol Period
		{
			get
			{
				return period;
			}
			set
			{
				// Zero is excluded, so a constant 0.0 throws and any positive constant is kept.
				IConstSymbol constSy = value as IConstSymbol;
				if (value == null ||
					(constSy != null &&
					  constSy.Value <= 0.0))
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("Period", "(0, MAX(A_FLOAT64)]");
                
				period = value;
			}
		}
		public ASAM.XIL.Interfaces.Testbench.Common.Symbol.ISymbol Phase
		{
			get
			{
				return phase;
			}
			set
			{
				// Both ends are inclusive, so -1.0 and 1.0 pass and -1.01 throws.
				IConstSymbol constSy = value as IConstSymbol;
				if (value == null ||
					(constSy != null  &&
					  (constSy.Value<-1.0 ||  constSy.Value> 1.0)))
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("Phase", "[-1.0, +1.0]");
                
				phase = value;
			}
		}
		public IWatcher StopTrigger { get;set;}

		/// <summary>
		/// type of the instance
		/// </summary>
		public override SegmentTypes Type
		{
			get
			{
				return SegmentTypes.Saw;
			}
		}

		#endregion
    }
}
