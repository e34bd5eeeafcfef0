/*
 * Builds EES port exceptions for a few error conditions, each pairing an EESPortErrorCode cast to
 * UInt64 with a readable message inside an EESPortException_impl. The factories return the
 * exception rather than throwing it, so callers must throw it themselves. The four
 * hardware-not-accessible overloads all end in the one that takes an inner exception, operation,
 * vendor code and vendor description; the shorter overloads pass null, 0 or String.Empty for
 * whatever they leave out.
 */
using System;
using ASAM.XIL.Implementation.Testbench.EESPort.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Error;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.Error
{
   internal static class NIVSEESPortExceptionFactory
   {
      internal static TestbenchPortException Create_eEES_ARRAY_LENGTH_NOTEQUAL()
      {
         var message = string.Format("The lengths of the provided arrays are not equal.");
         // No inner exception, vendor code 0 and an empty vendor description; the other factories
         // that take no vendor data use the same defaults.
         return new EESPortException_impl(null, (UInt64)EESPortErrorCode.eEES_ARRAY_LENGTH_NOTEQUAL, message, 0, string.Empty);
      }

      internal static TestbenchPortException Create_eEES_ERROR_ALREADY_EXISTS(string error, string errorSet)
      {
         // The error name fills {0} and the error set name fills {1}, so swapping the arguments
         // swaps them in the message.
         var message = string.Format("An Error with the name {0} already exists in the ErrorSet {1}.", error, errorSet);
         return new EESPortException_impl(null, (UInt64)EESPortErrorCode.eEES_ERROR_ALREADY_EXISTS, message, 0, string.Empty);
      }

      internal static TestbenchPortException Create_eEES_ERRORSET_ALREADY_EXISTS(string errorSetName, string errorConfigurationName)
      {
         var message = string.Format("An ErrorSet with the name {0} already exists in the ErrorConfiguration {1}.", errorSetName, errorConfigurationName);
         return new EESPortException_impl(null, (UInt64)EESPortErrorCode.eEES_ERRORSET_ALREADY_EXISTS, message, 0, string.Empty);
      }

      internal static TestbenchPortException Create_eEES_TIMEOUT_OCCURED()
      {
         var message = "A timeout occured.";
         return new EESPortException_impl(null, (UInt64)EESPortErrorCode.eEES_TIMEOUT_OCCURED, message, 0, string.Empty);
      }

      internal static TestbenchPortException Create_eEES_HARDWARE_NOT_ACCESSIBLE(String operation)
      {
         // Passes vendor code 0 and an empty description, then goes through the three-argument
         // overload, which adds a null inner exception.
         return Create_eEES_HARDWARE_NOT_ACCESSIBLE(operation, 0, String.Empty);
      }

      internal static TestbenchPortException Create_eEES_HARDWARE_NOT_ACCESSIBLE(Exception innerException, String operation)
      {
         return Create_eEES_HARDWARE_NOT_ACCESSIBLE(innerException, operation, 0, String.Empty);
      }

      internal static TestbenchPortException Create_eEES_HARDWARE_NOT_ACCESSIBLE(String operation, UInt64 vendorCode, String vendorDescription)
      {
         return Create_eEES_HARDWARE_NOT_ACCESSIBLE(null, operation, vendorCode, vendorDescription);
      }

      internal static TestbenchPortException Create_eEES_HARDWARE_NOT_ACCESSIBLE(Exception innerException, String operation, UInt64 vendorCode, String vendorDescription)
      {
         // The operation fills {0}; for example, "Start" gives "Operation Start failed because the
         // EES hardware is not accessible."
         String message = "Operation {0} failed because the EES hardware is not accessible.";
         return new EESPortException_impl(innerException, (UInt64)EESPortErrorCode.eEES_HARDWARE_NOT_ACCESSIBLE, String.Format(message, operation), vendorCode, vendorDescription);
      }
   }
}
