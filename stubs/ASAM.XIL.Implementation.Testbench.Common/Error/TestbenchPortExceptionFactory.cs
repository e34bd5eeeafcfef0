// Stand-in for ASAM's common implementation (ASAM.XIL.Implementation.Testbench.Common): the factory of the common testbench port exceptions.
using ASAM.XIL.Interfaces.Testbench.Common.Error;

namespace ASAM.XIL.Implementation.Testbench.Common.Error
{
    public static class TestbenchPortExceptionFactory
    {
        private static TestbenchPortException Create(ulong code, string codeDescription)
        {
            return new TestbenchPortException_impl(null, code, codeDescription, 0, string.Empty);
        }

        public static TestbenchPortException Create_eCOMMON_ARGUMENT_NULL(string argument) => Create(1001, $"The argument '{argument}' must not be null.");
        public static TestbenchPortException Create_eCOMMON_ARGUMENT_OUT_OF_RANGE(string argument, string range) => Create(1002, $"The argument '{argument}' is out of range {range}.");
        public static TestbenchPortException Create_eCOMMON_INDEX_OUT_OF_RANGE(long index, long maxIndex) => Create(1003, $"The index {index} is out of range (maximum {maxIndex}).");
        public static TestbenchPortException Create_eCOMMON_NAME_ALREADY_EXISTS(string name) => Create(1004, $"The name '{name}' already exists.");
        public static TestbenchPortException Create_eCOMMON_NAME_NOT_FOUND(string name) => Create(1005, $"The name '{name}' was not found.");
        public static TestbenchPortException Create_eCOMMON_VARIABLE_NOT_FOUND(string variable) => Create(1006, $"The variable '{variable}' was not found.");
        public static TestbenchPortException Create_eCOMMON_NO_VARIABLE() => Create(1007, "No variable is defined.");
        public static TestbenchPortException Create_eCOMMON_INVALID_STATE() => Create(1008, "The operation is not allowed in the current state.");
        public static TestbenchPortException Create_eCOMMON_INVALID_DURATION() => Create(1009, "The duration is invalid.");
        public static TestbenchPortException Create_eCOMMON_INVALID_PORT_SETTING() => Create(1010, "The port setting is invalid.");
        public static TestbenchPortException Create_eCOMMON_PORT_CONFIGURATION_FAILED() => Create(1011, "Failed to execute the configuration process.");
        public static TestbenchPortException Create_eCOMMON_FILE_ACCESS_ERROR(string file) => Create(1012, $"The file '{file}' could not be accessed.");
        public static TestbenchPortException Create_eCOMMON_FILE_NOT_FOUND(string file) => Create(1013, $"The file '{file}' was not found.");
        public static TestbenchPortException Create_eCOMMON_LOAD_FAILED(string reason) => Create(1014, $"Load failed: {reason}");
        public static TestbenchPortException Create_eCOMMON_SAVE_FAILED(string reason) => Create(1015, $"Save failed: {reason}");
        public static TestbenchPortException Create_eCOMMON_LOADTOTARGET_FAILED(string reason) => Create(1016, $"Load to target failed: {reason}");
        public static TestbenchPortException Create_eCOMMON_STOP_FAILED(string reason) => Create(1017, $"Stop failed: {reason}");
        public static TestbenchPortException Create_eCOMMON_TIMEOUT_OCCURED() => Create(1018, "A timeout occurred.");
        public static TestbenchPortException Create_eCOMMON_ELAPSEDTIME_FAILED() => Create(1019, "The elapsed time could not be determined.");
        public static TestbenchPortException Create_eCOMMON_CREATE_SIGNALVALUE_FAILED() => Create(1020, "The signal value could not be created.");
        public static TestbenchPortException Create_eCOMMON_CREATE_SIGNALGROUPVALUE_FAILED() => Create(1021, "The signal group value could not be created.");
        public static TestbenchPortException Create_eCOMMON_SCRIPT_CLIENT_TRIGGERED_STOP() => Create(1022, "The script was stopped by the client.");
        public static TestbenchPortException Create_eCOMMON_SCRIPT_READ_PARAMETER_FAILED(string parameter) => Create(1023, $"The script parameter '{parameter}' could not be read.");
        public static TestbenchPortException Create_eCOMMON_SCRIPT_WRITE_PARAMETER_FAILED(string parameter, string reason) => Create(1024, $"The script parameter '{parameter}' could not be written: {reason}");
        public static TestbenchPortException Create_eCOMMON_COULD_NOT_CREATE_CAPTURE() => Create(1025, "The capture could not be created.");
        public static TestbenchPortException Create_eCOMMON_COULD_NOT_SET_TASK_NAME() => Create(1026, "The task name could not be set.");
        public static TestbenchPortException Create_eCOMMON_COULD_NOT_SET_TRIGGERCONDITION() => Create(1027, "The trigger condition could not be set.");
        public static TestbenchPortException Create_eCOMMON_CAPTURE_COULD_NOT_FETCH_DATA() => Create(1028, "The capture could not fetch data.");
        public static TestbenchPortException Create_eCOMMON_INVALID_METHODCALL_FETCH() => Create(1029, "Fetch is only allowed with a memory writer.");
        public static TestbenchPortException Create_eCOMMON_CAPTURERESULTREADER_LOAD_FAILED(string file) => Create(1030, $"The capture result could not be loaded from '{file}'.");
        public static TestbenchPortException Create_eCOMMON_CAPTURERESULTWRITER_SAVE_FAILED(string file) => Create(1031, $"The capture result could not be saved to '{file}'.");
        public static TestbenchPortException Create_eCOMMON_MDF_VERSION_INVALID_FORMAT() => Create(1032, "The MDF version has an invalid format.");
        public static TestbenchPortException Create_eCOMMON_MDF_VERSION_NOT_SUPPORTED(string version) => Create(1033, $"The MDF version '{version}' is not supported.");
        public static TestbenchPortException Create_eCOMMON_OTHER_FAIL() => Create(1999, "Unknown error");
    }
}
