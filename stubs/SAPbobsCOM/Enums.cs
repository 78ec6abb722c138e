// Stand-in for the SAP Business One DI API (SAPbobsCOM): the enums that the module uses, with only
// the members that it names; the others are left empty.
namespace SAPbobsCOM
{
    public enum BoYesNoEnum
    {
        tNO = 0,
        tYES = 1
    }

    /// <summary>
    /// Individual counters are 12, the value that the sync service reads as individual.
    /// </summary>
    public enum CounterTypeEnum
    {
        ctTeamCounters = 0,
        ctIndividualCounters = 12
    }

    public enum BoStatus
    {
        bost_Open = 0,
        bost_Close = 1
    }

    public enum CountingTypeEnum
    {
    }

    public enum MultipleCounterRoleEnum
    {
    }

    public enum ValuationMethodTypeEnum
    {
    }

    public enum TargetTypesEnum
    {
    }

    public enum InventoryMultipleCounterRoleEnum
    {
    }
}
