using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.DTOs;
using SAPbobsCOM;

namespace CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Interfaces
{
    /// <summary>
    /// Writes a count request into an inventory counting document.
    /// </summary>
    public interface IInventoryCountingSyncService
    {
        void Sync(InventoryCounting doc, InventoryCountingDTO dto);
    }
}
