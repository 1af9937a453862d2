/*
 * Names the numeric codes for generic text messages. The values are explicit, so reordering
 * members leaves them unchanged; no member uses 7.
 */
namespace Keysight.Uxm.Platform.Messages.Messages
{
    public enum GenericTextCode: int
    {
        SystemInitError = 0,
        SystemHalted = 1,
        InitSvcError = 2,
        CheckBoards = 3,
        FWUpgradeEnd = 4,
        RebootError = 5,
        SynchronizationError = 6,
        RTDError = 8,
        DLDelayWarning = 9,
        EPCCPUTemperatureWarning = 10,
        EPCBoardTemperatureWarning = 11,
        EPCCPUTemperatureError = 12,
        EPCBoardTemperatureError = 13,
        EPCCPUTemperatureNormal = 14,
        SPCEulaNotAccepted = 15
    }
}
