// Stand-in for NI VeriStand's error codes.
namespace NationalInstruments.VeriStand
{
    public enum ErrorCode
    {
        NoError = 0,
        ConfigurationNotCorrect = -307601,
        BadXmlFormat = -307602,
        SystemDefinationFileNotSupported = -307603,
        TestbenchConfigInvalid = -307604,
        VariablePermissionDenied = -307605,
        SuppliedFolderDoesNotHaveWritePermission = -307606,
        ChannelNotFound = -307607,
        SequenceCompilationFailed = -307608,
        StimulusProfileSessionNotFound = -307609,
        StimulusProfileSessionNotDeployed = -307610,
        SequenceRunTimeError = -307611,
        ProjectAlreadyDeployed = -307658,
        OtherProjectDeployed = -307659
    }
}
