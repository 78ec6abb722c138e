using System.Text.Json;
using CYVAVO.JobSchedulerTemplate.Data.Repositories.SAP;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.DTOs;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Controllers
{
    /// <summary>
    /// Reads inventory counting documents as JSON and takes count requests, which are stored as
    /// files for UpdateInventoryCountingJob to apply.
    /// </summary>
    [ApiController]
    [Route("api/InventoryCounting")]
    public class InventoryCountingController : ControllerBase
    {
        private readonly DocumentsRepository _documentsRepository;
        private readonly IInventoryCountingMappingService _inventoryCountingMappingService;

        public InventoryCountingController(DocumentsRepository documentsRepository, IInventoryCountingMappingService inventoryCountingMappingService)
        {
            _documentsRepository = documentsRepository;
            _inventoryCountingMappingService = inventoryCountingMappingService;
        }

        [HttpGet("{docEntry}")]
        public ActionResult<InventoryCountingDTO?> Get(int docEntry)
        {
            return _inventoryCountingMappingService.MapInventoryCounting(_documentsRepository.CreateInventoryCountingObject(docEntry));
        }

        /// <summary>
        /// Stores the body's raw text; 500 when the file could not be written.
        /// </summary>
        [HttpPost("{docEntry}/{counterType}/{counterId}")]
        public async Task<IActionResult> Post(int docEntry, int counterType, int counterId, [FromBody] JsonElement request)
        {
            return await _inventoryCountingMappingService.WriteFileAsync(request.GetRawText(), docEntry, counterType, counterId) ? Ok() : StatusCode(500);
        }
    }
}
