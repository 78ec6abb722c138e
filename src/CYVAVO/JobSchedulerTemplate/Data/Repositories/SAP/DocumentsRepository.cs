using Microsoft.Extensions.Configuration;
using SAPbobsCOM;

namespace CYVAVO.JobSchedulerTemplate.Data.Repositories.SAP
{
    /// <summary>
    /// Connects to the SAP Business One company named in the SAP settings section and loads and
    /// saves inventory counting documents through the DI API.
    /// </summary>
    public class DocumentsRepository
    {
        private readonly Company _company;

        /// <summary>
        /// Connects on creation; a failed connection throws with the DI API's error description.
        /// </summary>
        public DocumentsRepository(IConfiguration configuration)
        {
            var sap = configuration.GetSection("SAP");
            _company = new Company
            {
                Server = sap["Server"],
                CompanyDB = sap["CompanyDB"],
                UserName = sap["UserName"],
                Password = sap["Password"]
            };
            if (_company.Connect() != 0)
            {
                throw new InvalidOperationException($"SAP connection failed: {_company.GetLastErrorDescription()}");
            }
        }

        public InventoryCounting CreateInventoryCountingObject(int docEntry)
        {
            var service = GetInventoryCountingsService();
            var parameters = (InventoryCountingParams)service.GetDataInterface(InventoryCountingsServiceDataInterfaces.icsInventoryCountingParams);
            parameters.DocumentEntry = docEntry;
            return service.Get(parameters);
        }

        public void updateInventoryCounting(InventoryCounting inventoryCounting)
        {
            GetInventoryCountingsService().Update(inventoryCounting);
        }

        private InventoryCountingsService GetInventoryCountingsService()
        {
            return (InventoryCountingsService)_company.GetCompanyService().GetBusinessService(ServiceTypes.InventoryCountingsService);
        }
    }
}
