/*
 * Tests how InventoryCountingSyncService writes a count request DTO into a TestCompany document. A
 * request line is applied only when it is marked counted, and only to the line of the same item
 * and counter. Serial numbers and batches are added only when they are not already present. A new
 * line is appended when no line of the document matches the request line. The tests expect
 * Document(1) to hold four lines, among them item A1 for counters 1 and 2 and item B1 for counter
 * 1.
 */
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.DTOs;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Services;
using SAPbobsCOM;

namespace InventoryCountingModule.Tests
{
    public class InventoryCountingSyncServiceTests
    {
        /// <summary>
        /// Single throws when the item has no line for that counter, or more than one, so every
        /// lookup also checks that lines were neither duplicated nor lost.
        /// </summary>
        private static InventoryCountingDocumentLine Line(InventoryCounting document, string itemCode, int counterId) =>
            document.InventoryCountingLines.Single(l => l.ItemCode == itemCode && l.CounterID == counterId);

        [Fact]
        public void Sync_counts_only_the_matching_counters_line_and_adds_new_serial_numbers()
        {
            var document = TestCompany.Document(1);
            // Serial S1 is already on A1's line for counter 1 before the sync, so the request's S1
            // must not be added a second time.
            Line(document, "A1", 1).InventoryCountingSerialNumbers.Add().InternalSerialNumber = "S1";
            var dto = new InventoryCountingDTO
            {
                InventoryCountingLines =
                [
                    new() { ItemCode = "B1", LineNumber = 2, Counted = BoYesNoEnum.tNO, CounterType = CounterTypeEnum.ctIndividualCounters, CounterID = 1, CountedQuantity = 9 },
                    new()
                    {
                        ItemCode = "A1", LineNumber = 1, Counted = BoYesNoEnum.tYES, CounterType = CounterTypeEnum.ctIndividualCounters, CounterID = 1, CountedQuantity = 4,
                        InventoryCountingSerialNumbers = [new() { InternalSerialNumber = "S1" }, new() { InternalSerialNumber = "S2" }]
                    }
                ]
            };

            new InventoryCountingSyncService().Sync(document, dto);

            // The B1 request line is marked tNO, so its quantity of 9 is ignored and the document
            // line stays uncounted.
            Assert.Equal(0, Line(document, "B1", 1).CountedQuantity);
            Assert.Equal(BoYesNoEnum.tNO, Line(document, "B1", 1).Counted);
            Assert.Equal(4, Line(document, "A1", 1).CountedQuantity);
            // S1 is kept once and only S2 is added, giving S1 and S2 in that order.
            Assert.Equal(["S1", "S2"], Line(document, "A1", 1).InventoryCountingSerialNumbers.Select(s => s.InternalSerialNumber));
            // The sync reaches only the requesting counter's line: counter 2's A1 line keeps 0,
            // and no line is appended.
            Assert.Equal(0, Line(document, "A1", 2).CountedQuantity);
            Assert.Equal(4, document.InventoryCountingLines.Count);
        }

        [Fact]
        public void Sync_appends_no_line_when_the_counters_own_line_was_updated()
        {
            var document = TestCompany.Document(1);
            // With the individual counters list emptied, the test checks that the request still
            // finds and updates counter 2's existing A1 line by item and counter id.
            document.IndividualCounters.Clear();
            var dto = new InventoryCountingDTO
            {
                InventoryCountingLines = [new() { ItemCode = "A1", LineNumber = 1, Counted = BoYesNoEnum.tYES, CounterType = CounterTypeEnum.ctIndividualCounters, CounterID = 2, CountedQuantity = 6 }]
            };

            new InventoryCountingSyncService().Sync(document, dto);

            Assert.Equal(6, Line(document, "A1", 2).CountedQuantity);
            Assert.Equal(4, document.InventoryCountingLines.Count);
        }

        [Fact]
        public void Sync_adds_a_batch_unless_number_counter_and_counter_type_all_match()
        {
            var document = TestCompany.Document(1);
            var line = Line(document, "B1", 1);
            // Two batches are already stored on B1's line for counter 1: L1 as an
            // individual-counter batch and L2 as a team-counter batch, each with quantity 1.
            line.InventoryCountingBatchNumbers.Add(new InventoryCountingBatchNumber { BatchNumber = "L1", CounterID = 1, CounterType = CounterTypeEnum.ctIndividualCounters, Quantity = 1 });
            line.InventoryCountingBatchNumbers.Add(new InventoryCountingBatchNumber { BatchNumber = "L2", CounterID = 1, CounterType = CounterTypeEnum.ctTeamCounters, Quantity = 1 });
            var dto = new InventoryCountingDTO
            {
                InventoryCountingLines =
                [
                    new()
                    {
                        // The request's batches set no counter type of their own. The expected
                        // result treats them as the line's individual type, so the request's L1
                        // for counter 1 matches the stored L1, while the request's L2 for counter
                        // 1 does not match the stored team batch L2.
                        ItemCode = "B1", LineNumber = 2, Counted = BoYesNoEnum.tYES, CounterType = CounterTypeEnum.ctIndividualCounters, CounterID = 1,
                        InventoryCountingBatchNumbers =
                        [
                            new() { BatchNumber = "L1", CounterID = 1, Quantity = 5 },
                            new() { BatchNumber = "L1", CounterID = 2, Quantity = 6 },
                            new() { BatchNumber = "L2", CounterID = 1, Quantity = 7 },
                            new() { BatchNumber = "L3", CounterID = 1, Quantity = 8 }
                        ]
                    }
                ]
            };

            new InventoryCountingSyncService().Sync(document, dto);

            // Trace of the result: the stored L1 and L2 keep quantity 1. The matching L1 (5) is
            // skipped, not written over. L1 for counter 2 (6), L2 with a different counter type
            // (7) and the new L3 (8) are appended in request order.
            Assert.Equal([1, 1, 6, 7, 8], line.InventoryCountingBatchNumbers.Select(b => b.Quantity));
        }

        [Fact]
        public void Sync_appends_a_line_when_fewer_lines_match_than_there_are_counters()
        {
            var document = TestCompany.Document(1);
            var dto = new InventoryCountingDTO
            {
                InventoryCountingLines =
                [
                    new()
                    {
                        // No line of the document holds item C1, so the request line matches none
                        // and must be appended.
                        ItemCode = "C1", LineNumber = 3, WarehouseCode = "01", Counted = BoYesNoEnum.tYES, CounterType = CounterTypeEnum.ctIndividualCounters, CounterID = 2, CountedQuantity = 3,
                        InventoryCountingBatchNumbers = [new() { BatchNumber = "L9", CounterID = 2, Quantity = 3 }]
                    }
                ]
            };

            new InventoryCountingSyncService().Sync(document, dto);

            // The appended line sits at index 4, after the four existing lines. It copies the
            // request's item, line number, warehouse, counter, counter type and quantity, and its
            // batch L9.
            var added = document.InventoryCountingLines.Item(4);
            Assert.Equal(5, document.InventoryCountingLines.Count);
            Assert.Equal(("C1", 3, "01", 2, CounterTypeEnum.ctIndividualCounters, 3.0), (added.ItemCode, added.LineNumber, added.WarehouseCode, added.CounterID, added.CounterType, added.CountedQuantity));
            Assert.Equal("L9", added.InventoryCountingBatchNumbers.Single().BatchNumber);
        }
    }
}
