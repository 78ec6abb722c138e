/*
 * Runs the inventory counting update job once against a temporary company folder and a Requests
 * folder seeded with six request files. It then checks which folder each file ends in and what
 * reached document 1. The module registers its services into a collection that already carries the
 * test configuration, and the job and repository come from one scope.
 */
using CYVAVO.JobSchedulerTemplate.Data.Repositories.SAP;
using Microsoft.Extensions.DependencyInjection;
using SAPbobsCOM;
using seltetor.WebApi;

namespace InventoryCountingModule.Tests
{
    public class UpdateInventoryCountingJobTests
    {
        private static string Request(double countedQuantity) =>
            "{\"InventoryCountingLines\":[{\"ItemCode\":\"A1\",\"LineNumber\":1,\"Counted\":\"tYES\",\"CounterType\":12,\"CounterID\":1,\"CountedQuantity\":" + countedQuantity + "}]}";

        [Fact]
        public async Task RunAsync_applies_the_newest_request_and_files_each_one()
        {
            using var company = new TestCompany(TestCompany.Document(1), TestCompany.Document(2, BoStatus.bost_Close), TestCompany.Document(3));
            // Kept so the test can prove at the end that the request against closed document 2
            // left this file unchanged.
            var closedDocument = File.ReadAllText(Path.Combine("Company", "2.json"));
            Directory.CreateDirectory("Requests");
            File.WriteAllText(Path.Combine("Requests", "older_1_12_1.json"), Request(3));
            // Backdating by an hour makes this the older of two requests for document 1, counter
            // 1, so it is expected to be ignored and the newer one applied.
            File.SetCreationTimeUtc(Path.Combine("Requests", "older_1_12_1.json"), DateTime.UtcNow.AddHours(-1));
            File.WriteAllText(Path.Combine("Requests", "newer_1_12_1.json"), Request(5));
            File.WriteAllText(Path.Combine("Requests", "closed_2_12_1.json"), Request(9));
            File.WriteAllText(Path.Combine("Requests", "notes.json"), Request(7));
            File.WriteAllText(Path.Combine("Requests", "malformed_3_12_1.json"), "{\"InventoryCountingLines\":[{\"Counted\":\"maybe\"}]}");
            File.WriteAllText(Path.Combine("Requests", "unknown_9_12_1.json"), Request(4));
            var services = TestCompany.Services();
            new CYVAVO.JobSchedulerTemplate.InventoryCountingModule.InventoryCountingModule().RegisterServices(services);
            using var scope = services.BuildServiceProvider().CreateScope();

            await scope.ServiceProvider.GetRequiredService<UpdateInventoryCountingJob>().RunAsync();

            Assert.True(File.Exists(Path.Combine("Requests", "Ignored", "older_1_12_1.json")));
            Assert.True(File.Exists(Path.Combine("Requests", "Done", "newer_1_12_1.json")));
            Assert.True(File.Exists(Path.Combine("Requests", "Error", "closed_2_12_1.json")));
            Assert.True(File.Exists(Path.Combine("Requests", "notes.json")));
            Assert.True(File.Exists(Path.Combine("Requests", "Error", "malformed_3_12_1.json")));
            Assert.True(File.Exists(Path.Combine("Requests", "unknown_9_12_1.json")));
            // GetFiles throws if Processing does not exist, so this also requires the job to have
            // created that folder and left it empty.
            Assert.Empty(Directory.GetFiles(Path.Combine("Requests", "Processing")));
            Assert.Equal(closedDocument, File.ReadAllText(Path.Combine("Company", "2.json")));
            // Reloads document 1 through the repository: a quantity of 5 shows the newer request
            // won over the older 3.
            var saved = scope.ServiceProvider.GetRequiredService<DocumentsRepository>().CreateInventoryCountingObject(1);
            var line = saved.InventoryCountingLines.Single(l => l.ItemCode == "A1" && l.CounterID == 1);
            Assert.Equal(5, line.CountedQuantity);
            Assert.Equal(BoYesNoEnum.tYES, line.Counted);
        }
    }
}
