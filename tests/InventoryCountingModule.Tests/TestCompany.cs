using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SAPbobsCOM;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InventoryCountingModule.Tests
{
    /// <summary>
    /// A temporary working directory, current while the test runs, holding the stand-in's company
    /// folder "Company"; and the services with configuration and logging that the host gives the
    /// module.
    /// </summary>
    internal sealed class TestCompany : IDisposable
    {
        private readonly string _previousDirectory = Directory.GetCurrentDirectory();

        public TestCompany(params InventoryCounting[] documents)
        {
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            Directory.CreateDirectory("Company");
            foreach (var document in documents)
            {
                File.WriteAllText(Path.Combine("Company", $"{document.DocumentEntry}.json"), JsonSerializer.Serialize(document));
            }
        }

        public static ServiceCollection Services(string? cron = "* * * * *")
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["SAP:CompanyDB"] = "Company",
                ["Jobs:UpdateInventoryCountingJobCron"] = cron
            }).Build();
            var services = new ServiceCollection();
            services.AddSingleton<IConfiguration>(configuration);
            services.AddLogging();
            return services;
        }

        /// <summary>
        /// A document with two individual counters, 1 and 2, and for each of them a line of item
        /// A1 (line 1) and of item B1 (line 2).
        /// </summary>
        public static InventoryCounting Document(int docEntry, BoStatus status = BoStatus.bost_Open)
        {
            var document = new InventoryCounting { DocumentEntry = docEntry, DocumentStatus = status };
            foreach (var counterId in new[] { 1, 2 })
            {
                document.IndividualCounters.Add(new InventoryCountingCounter { DocumentEntry = docEntry, CounterID = counterId, CounterType = CounterTypeEnum.ctIndividualCounters });
                foreach (var (itemCode, lineNumber) in new[] { ("A1", 1), ("B1", 2) })
                {
                    document.InventoryCountingLines.Add(new InventoryCountingDocumentLine { DocumentEntry = docEntry, ItemCode = itemCode, LineNumber = lineNumber, CounterID = counterId, CounterType = CounterTypeEnum.ctIndividualCounters });
                }
            }
            return document;
        }

        public void Dispose()
        {
            var directory = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(_previousDirectory);
            Directory.Delete(directory, true);
        }
    }
}
