using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.DTOs;
using SAPbobsCOM;

namespace CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Interfaces
{
    /// <summary>
    /// Maps inventory counting documents to DTOs and stores count requests as files.
    /// </summary>
    public interface IInventoryCountingMappingService
    {
        InventoryCountingDTO? MapInventoryCounting(InventoryCounting doc);

        Task<bool> WriteFileAsync(string request, int docEntry, int counterType, int counterId);
    }
}
