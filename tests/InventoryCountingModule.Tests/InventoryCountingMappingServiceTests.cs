/*
 * Tests InventoryCountingMappingService in two ways. One test maps a TestCompany document to an
 * InventoryCountingDTO and checks that counters, lines, batches and dates carry over and survive a
 * Newtonsoft round trip. The other has WriteFileAsync store a request file whose name and content
 * the update job will read. The assertions expect TestCompany.Document to give four lines,
 * individual counters 1 and 2, and a first line for item A1, line number 1, counter 1.
 */
using System.Text.RegularExpressions;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.DTOs;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Services;
using Newtonsoft.Json;
using SAPbobsCOM;

namespace InventoryCountingModule.Tests
{
    public class InventoryCountingMappingServiceTests
    {
        [Fact]
        public void MapInventoryCounting_copies_counters_lines_and_batches()
        {
            var document = TestCompany.Document(7);
            document.DocumentNumber = 70;
            document.TeamCounters.Add(new InventoryCountingCounter { CounterID = 5, CounterName = "Team A" });
            var line = document.InventoryCountingLines.Item(0);
            line.CountedQuantity = 4;
            // The assertion below expects an ExpiryDate of DateTime.MinValue to become null in the
            // DTO, while the real ManufactureDate passes through unchanged.
            line.InventoryCountingBatchNumbers.Add(new InventoryCountingBatchNumber { BatchNumber = "L1", ExpiryDate = DateTime.MinValue, ManufactureDate = new DateTime(2026, 1, 2), Quantity = 4 });

            var dto = new InventoryCountingMappingService().MapInventoryCounting(document)!;

            // DocumentNumber is an int on the document but a string in the DTO, so 70 is expected
            // as "70".
            Assert.Equal((7, "70"), (dto.DocumentEntry, dto.DocumentNumber));
            Assert.Equal("Team A", dto.TeamCounters!.Single().CounterName);
            Assert.Equal([1, 2], dto.IndividualCounters!.Select(c => c.CounterID));
            Assert.Equal(4, dto.InventoryCountingLines!.Count);
            var lineDto = dto.InventoryCountingLines[0];
            Assert.Equal(("A1", 1, 1, 4.0), (lineDto.ItemCode, lineDto.LineNumber, lineDto.CounterID, lineDto.CountedQuantity));
            var batch = lineDto.InventoryCountingBatchNumbers!.Single();
            Assert.Equal(("L1", null, new DateTime(2026, 1, 2)), (batch.BatchNumber, batch.ExpiryDate, batch.ManufactureDate));
        }

        [Fact]
        public void The_mapped_DTO_round_trips_through_Newtonsoft_with_enum_names()
        {
            var dto = new InventoryCountingMappingService().MapInventoryCounting(TestCompany.Document(7, BoStatus.bost_Close))!;

            var json = JsonConvert.SerializeObject(dto);

            // By default Newtonsoft writes enums as numbers, so this expects the DTO to carry its
            // enums as names, such as bost_Close. The next assertion expects those names to read
            // back into the enum.
            Assert.Contains("\"DocumentStatus\":\"bost_Close\"", json);
            Assert.Equal(CounterTypeEnum.ctIndividualCounters, JsonConvert.DeserializeObject<InventoryCountingDTO>(json)!.InventoryCountingLines![0].CounterType);
        }

        [Fact]
        public async Task WriteFileAsync_stores_the_request_under_a_name_the_job_reads()
        {
            using var company = new TestCompany();

            Assert.True(await new InventoryCountingMappingService().WriteFileAsync("{\"Remarks\":\"x\"}", 12, 12, 3));

            // Assert.Single needs the Requests folder to hold only this one .json file after the
            // write.
            var file = Assert.Single(Directory.GetFiles("Requests", "*.json"));
            // The file name must end in _12_12_3.json: document entry, counter type and counter
            // id, in the order WriteFileAsync receives them. Whatever comes before that ending is
            // not checked.
            var match = new Regex(@"_(\d+)_(\d+)_(\d+)\.json$").Match(Path.GetFileName(file));
            Assert.Equal(["12", "12", "3"], match.Groups.Values.Skip(1).Select(g => g.Value));
            // The body is stored as the raw text it came in as, with no re-serialisation.
            Assert.Equal("{\"Remarks\":\"x\"}", File.ReadAllText(file));
        }
    }
}
