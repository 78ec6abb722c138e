// Stand-in for the SAP Business One DI API (SAPbobsCOM), a Windows COM library that no registry
// serves. The company database named by CompanyDB is a folder, relative to the working directory,
// with one JSON file per inventory counting document, named by its DocumentEntry.
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SAPbobsCOM
{
    /// <summary>
    /// The connection to one company database.
    /// </summary>
    public class Company
    {
        private string _lastErrorDescription = "";

        public string? Server { get; set; }

        public string? CompanyDB { get; set; }

        public string? UserName { get; set; }

        public string? Password { get; set; }

        /// <summary>
        /// Returns 0 when the company folder exists; otherwise -1, with the reason kept for
        /// GetLastErrorDescription.
        /// </summary>
        public int Connect()
        {
            if (string.IsNullOrEmpty(CompanyDB) || !Directory.Exists(CompanyDB))
            {
                _lastErrorDescription = $"Company database '{CompanyDB}' not found";
                return -1;
            }
            _lastErrorDescription = "";
            return 0;
        }

        public string GetLastErrorDescription() => _lastErrorDescription;

        public CompanyService GetCompanyService() => new(CompanyDB!);
    }

    public enum ServiceTypes
    {
        InventoryCountingsService
    }

    public enum InventoryCountingsServiceDataInterfaces
    {
        icsInventoryCountingParams
    }

    /// <summary>
    /// Hands out the business services of a connected company.
    /// </summary>
    public class CompanyService
    {
        private readonly string _folder;

        internal CompanyService(string folder) => _folder = folder;

        public object GetBusinessService(ServiceTypes serviceType) => new InventoryCountingsService(_folder);
    }

    public class InventoryCountingParams
    {
        public int DocumentEntry { get; set; }
    }

    /// <summary>
    /// Loads and saves inventory counting documents as the JSON files of the company folder.
    /// </summary>
    public class InventoryCountingsService
    {
        private static readonly JsonSerializerOptions Options = new() { WriteIndented = true, Converters = { new JsonStringEnumConverter() } };
        private readonly string _folder;

        internal InventoryCountingsService(string folder) => _folder = folder;

        public object GetDataInterface(InventoryCountingsServiceDataInterfaces dataInterface) => new InventoryCountingParams();

        public InventoryCounting Get(InventoryCountingParams parameters) => Load(parameters.DocumentEntry);

        /// <summary>
        /// Writes the document back; a document that is closed in the database is refused.
        /// </summary>
        public void Update(InventoryCounting document)
        {
            if (Load(document.DocumentEntry).DocumentStatus == BoStatus.bost_Close)
            {
                throw new COMException($"Inventory counting {document.DocumentEntry} is closed and cannot be updated");
            }
            File.WriteAllText(PathOf(document.DocumentEntry), JsonSerializer.Serialize(document, Options));
        }

        private InventoryCounting Load(int documentEntry)
        {
            var path = PathOf(documentEntry);
            if (!File.Exists(path))
            {
                throw new COMException($"No inventory counting with DocumentEntry {documentEntry}");
            }
            return JsonSerializer.Deserialize<InventoryCounting>(File.ReadAllText(path), Options)!;
        }

        private string PathOf(int documentEntry) => Path.Combine(_folder, $"{documentEntry}.json");
    }
}
