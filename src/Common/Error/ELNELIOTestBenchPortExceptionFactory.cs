using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;
using NationalInstruments.VeriStand;
using System;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error
{
    /// <summary>
    /// Builds TestbenchPortException_impl instances. Most methods create the standard exception
    /// from TestbenchPortExceptionFactory only to reuse its code and description, then attach the
    /// inner exception and vendor details.
    /// </summary>
    public static class ELNELIOTestBenchPortExceptionFactory
    {
        #region TestbenchPortException
        /// <summary>
        /// Create the exception eCOMMON_VARIABLE_NOT_FOUND
        /// </summary>
        /// <param name="innerException"></param>
        /// <param name="variable"></param>
        /// <returns></returns>       
        public static TestbenchPortException Create_eCOMMON_VARIABLE_NOT_FOUND(Exception innerException, string variable, UInt64 vendorCode = 0, string vendorMessage = null)
        {
            // The standard exception is built only for its code and description; the returned
            // exception carries the inner exception and the vendor data.
            TestbenchPortException commonException = TestbenchPortExceptionFactory.Create_eCOMMON_VARIABLE_NOT_FOUND(variable);
            return new TestbenchPortException_impl(innerException, commonException.Code, commonException.CodeDescription,
                vendorCode, vendorMessage);
        }

        /// <summary>
        /// Create the exception eMA_COULD_NOT_READ_VARIABLE
        /// Could not read the variable &lt;varName&gt;
        /// </summary>
        /// <param name="innerException"></param>
        /// <param name="variable"></param>
        /// <param name="vendorCode"></param>
        /// <param name="vendorMessage"></param>
        /// <returns></returns>
        public static TestbenchPortException Create_eMA_COULD_NOT_READ_VARIABLE(Exception innerException,
                                                                          string variable, UInt64 vendorCode = 0, string vendorMessage = null)
        {
            var message = $"Could not read the variable '{variable}'.";
            // The code is passed directly instead of being taken from the common factory, and
            // vendorMessage is passed on even when it is null.
            return new TestbenchPortException_impl(innerException, 8066, message, vendorCode, vendorMessage);

        }
        /// <summary>
        /// Create the exception eCOMMON_PORT_CONFIGURATION_FAILED
        /// Failed to execute configuration process
        /// </summary>
        /// <returns></returns>        
        public static TestbenchPortException Create_eCOMMON_PORT_CONFIGURATION_FAILED(ErrorCode vendorErrCode, string vendorCodeDescription)
        {
            TestbenchPortException commonException = TestbenchPortExceptionFactory.Create_eCOMMON_PORT_CONFIGURATION_FAILED();
            // The enum code goes through VendorCode2ULong, so a negative code arrives positive.
            // The uint overload below passes its code on unchanged.
            return new TestbenchPortException_impl(null, commonException.Code, commonException.CodeDescription,
                VendorCode2ULong(vendorErrCode), vendorCodeDescription);
        }

        /// <summary>
        /// Create the exception eCOMMON_PORT_CONFIGURATION_FAILED
        /// Failed to execute configuration process
        /// </summary>
        /// <returns></returns>        
        public static TestbenchPortException Create_eCOMMON_PORT_CONFIGURATION_FAILED(uint vendorErrCode, string vendorCodeDescription)
        {
            TestbenchPortException commonException = TestbenchPortExceptionFactory.Create_eCOMMON_PORT_CONFIGURATION_FAILED();
            return new TestbenchPortException_impl(null, commonException.Code, commonException.CodeDescription,
                vendorErrCode, vendorCodeDescription);
        }

        /// <summary>
        /// Create the exception eCOMMON_PORT_CONFIGURATION_FAILED
        /// Failed to execute configuration process
        /// </summary>
        /// <returns></returns>
        public static TestbenchPortException Create_eCOMMON_PORT_CONFIGURATION_FAILED(Exception innerEx)
        {
            TestbenchPortException commonException = TestbenchPortExceptionFactory.Create_eCOMMON_PORT_CONFIGURATION_FAILED();

            // There are no vendor details: code 0 and an empty description.
            return new TestbenchPortException_impl(innerEx, commonException.Code, commonException.CodeDescription,
                0, string.Empty);
        }

        /// <summary>
        /// Create the exception eCOMMON_OTHER_FAIL
        /// </summary>
        /// <param name="innerException"></param>
        /// <param name="errMessage"></param>
        /// <param name="vendorErrCode"></param>
        /// <param name="vendorMessage"></param>
        /// <returns></returns>
        public static TestbenchPortException Create_eCOMMON_OTHER_FAIL(Exception innerException, string errMessage = null,
                                                                       UInt64 vendorErrCode = 0, string vendorMessage = "")
        {
            string message = null;
            if (errMessage != null)
            {
                // For example, "timeout" gives "Error timeout." and an empty string gives "Error
                // .". Only null falls back to "Unknown error".
                message = $"Error {errMessage}.";
            }
            else
            {
                message = "Unknown error";
            }

            return new TestbenchPortException_impl(innerException, 1999, message, vendorErrCode, vendorMessage);
        }

        /// <summary>
        /// Create the exception Create_eMA_COULD_NOT_WRITE_VARIABLE
        /// </summary>
        /// <param name="initialException"></param>
        /// <param name="varName"></param>
        /// <returns></returns>
        public static TestbenchPortException Create_eMA_COULD_NOT_WRITE_VARIABLE(Exception initialException, string varName)
        {
            var message = $"Could not write the variable {varName}.";
            // Unlike the read variant, the variable name is not quoted and no vendor details are
            // attached.
            return new TestbenchPortException_impl(initialException, 8069, message, 0, string.Empty);
        }

        /// <summary>
        /// Create the exception CreateCOMMON_FILE_ACCESS_ERROR
        /// </summary>        
        /// <returns></returns>

        public static TestbenchPortException Create_eCOMMON_FILE_ACCESS_ERROR(Exception innerEx, string file)
        {
            TestbenchPortException commonException = TestbenchPortExceptionFactory.Create_eCOMMON_FILE_ACCESS_ERROR(file);
            return new TestbenchPortException_impl(innerEx, commonException.Code, commonException.CodeDescription, 0, string.Empty);
        }

        /// <summary>
        /// Create the exception eCOMMON_INVALID_PORT_SETTING
        /// </summary>        
        /// <param name="innerEx"></param>
        /// <param name="vendorErrCode"></param>
        /// <param name="vendorMessage"></param>
        /// <returns></returns>
        public static TestbenchPortException Create_eCOMMON_INVALID_PORT_SETTING(Exception innerEx, ErrorCode vendorErrCode = 0, string vendorMessage = null)
        {
            TestbenchPortException commonException = TestbenchPortExceptionFactory.Create_eCOMMON_INVALID_PORT_SETTING();
            // A null vendorMessage becomes an empty string here, unlike the variable-read and
            // data-type variants, which pass null on.
            return new TestbenchPortException_impl(innerEx, commonException.Code, commonException.CodeDescription,
                VendorCode2ULong(vendorErrCode), vendorMessage == null ? string.Empty : vendorMessage);
        }

        /// <summary>
        /// Create the exception StartSimulationFailed
        /// </summary>        
        /// <returns></returns>        
        public static TestbenchPortException Create_eMA_START_SIMULATION_FAILED(Exception innerException, ErrorCode vendorErrCode = 0, string vendorMessage = null)
        {
            var message = $"Failed to start the simulation.";
            // The code and message are fixed, and the caller's vendor code goes through
            // VendorCode2ULong.
            return new TestbenchPortException_impl(innerException, 8070, message,
                VendorCode2ULong(vendorErrCode), vendorMessage == null ? string.Empty : vendorMessage);
        }

        /// <summary>
        /// Create the exception eMA_STOP_SIMULATION_FAILED
        /// </summary>        
        /// <returns></returns>
        public static TestbenchPortException Create_eMA_STOP_SIMULATION_FAILED(Exception innerException, ErrorCode vendorErrCode = 0, string vendorMessage = null)
        {
            var message = $"Failed to stop the simulation.";
            return new TestbenchPortException_impl(innerException, 8071, message,
                VendorCode2ULong(vendorErrCode), vendorMessage == null ? string.Empty : vendorMessage);
        }

        /// <summary>
        /// Create the exception Create_eMA_COULD_NOT_GET_DATA_TYPE
        /// Could not get the data type of the variable '&lt;variable&gt;'
        /// </summary>
        /// <returns></returns> 
        public static TestbenchPortException Create_eMA_COULD_NOT_GET_DATA_TYPE(Exception innerException, string variable, UInt64 vendorCode = 0, string vendorMessage = null)
        {
            var message = $"Could not get the data type of the variable '{variable}'";
            // Same shape as the read variant: a fixed code, and vendorMessage passed on even when
            // it is null.
            return new TestbenchPortException_impl(innerException, 8065, message, vendorCode, vendorMessage);
        }

        /// <summary>
        /// Create the TestbenchPortException for the common problem:
        /// eCOMMON_LOAD_FAILED
        /// </summary>
        /// <param name="innerException">A possible inner exception that was caught or null.</param>
        /// <param name="reason">A possible reason why the Load failed.</param>
        /// <returns>The newly created TestbenchPortException.</returns>
        public static TestbenchPortException Create_eCOMMON_LOAD_FAILED(Exception innerException, string reason)
        {
            var commonException = TestbenchPortExceptionFactory.Create_eCOMMON_LOAD_FAILED(reason);
            // The vendor code and description come from the common exception, not from the caller.
            return new TestbenchPortException_impl(innerException, commonException.Code, commonException.CodeDescription,
                commonException.VendorCode, commonException.VendorCodeDescription);
        }

        /// <summary>
        /// Create the TestbenchPortException for problem:
        /// eCOMMON_CREATE_SIGNALVALUE_FAILED
        /// </summary>
        /// <param name="innerException">A possible inner exception that was caught or null.</param>
        /// <param name="vendorCode">A vendor code error</param>
        /// <param name="vendorDescription">A vendor description error</param>
        /// <returns></returns>
        public static TestbenchPortException Create_eCOMMON_CREATE_SIGNALVALUE_FAILED(Exception innerException, UInt64 vendorCode, string vendorDescription)
        {
            var commonException = TestbenchPortExceptionFactory.Create_eCOMMON_CREATE_SIGNALVALUE_FAILED();
            return new TestbenchPortException_impl(innerException, commonException.Code, commonException.CodeDescription,
                vendorCode, vendorDescription);
        }

        /// <summary>
        /// Create the TestbenchPortException for the problem:
        /// CreateCOMMON_CREATE_SIGNALGROUPVALUE_FAILED
        /// </summary>
        /// <param name="innerException">A possible inner exception that was caught or null.</param>    
        /// <param name="vendorCode">A vendor code error</param>
        /// <param name="vendorDescription">A vendor description error</param>
        /// <returns>The newly created TestbenchPortException.</returns>
        public static TestbenchPortException Create_eCOMMON_CREATE_SIGNALGROUPVALUE_FAILED(Exception innerException, ulong vendorCode, string vendorDescription)
        {
            TestbenchPortException commonException = TestbenchPortExceptionFactory.Create_eCOMMON_CREATE_SIGNALGROUPVALUE_FAILED();
            return new TestbenchPortException_impl(innerException, commonException.Code, commonException.CodeDescription,
                vendorCode, vendorDescription);
        }
        #endregion

        #region Helper
        /// <summary>
        /// Precondition: ex is not null. A VeriStand error keeps its own code and adds the
        /// innermost exception's message when that message differs and is not empty. Every other
        /// exception gets the same fixed positive code.
        /// </summary>
        public static void ExceptionToErrCode(Exception ex, out UInt32 errCode, out string errMessage)
        {

            if (ex is VeriStandException)
            {
                errMessage = ex.Message;
                errCode = ((VeriStandException)ex).Code;

                Exception baseEx = ex.GetBaseException();

                // GetBaseException returns ex itself when there is no inner exception, so this
                // check avoids repeating the same message.
                if (baseEx != null && baseEx != ex && !string.IsNullOrEmpty(baseEx.Message))
                {
                    // For example, "Deploy failed" with a base message "Timeout" gives "Deploy
                    // failed Detailed message:Timeout", with no space after the colon.
                    errMessage += " Detailed message:" + baseEx.Message;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ex.Message))
                {
                    errMessage = "Unknown error";
                }
                else
                {
                    errMessage = ex.Message;
                }
                // Math.Abs turns the negative literal into a positive value so it fits UInt32.
                errCode = (UInt32)Math.Abs(-307650);
            }
        }

        /// <summary>
        /// Follows InnerException only, from the outermost exception inward; "A" wrapping "B" gives
        /// "[A][B]". A null argument gives an empty string.
        /// </summary>
        internal static string CollectExceptionMessages(Exception ex)
        {
            string message = string.Empty;
            while (ex != null)
            {
                message += $"[{ex.Message}]";
                ex = ex.InnerException;
            }
            return message;
        }

        /// <summary>
        /// Convert vendor error code(Int) to vendor error code(ULong)
        /// </summary>
        /// <param name="vendorErrCode"></param>
        /// <returns></returns>
        internal static UInt64 VendorCode2ULong(ErrorCode vendorErrCode)
        {
            // The code is cast to int and made positive, so -5 becomes 5. Int32.MinValue has no
            // positive counterpart, and Math.Abs throws OverflowException for it.
            return (UInt64)Math.Abs((int)vendorErrCode);
        }
        #endregion
    }
}
