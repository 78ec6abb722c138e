/*
 * Copies a live SAPbobsCOM InventoryCounting into a new InventoryCountingDTO tree, and can store a
 * serialised request as a JSON file. MapInventoryCounting reads the header, then the team
 * counters, the individual counters, and each line with its UoM, serial and batch entries. It
 * walks every COM collection by index from 0 to Count - 1, reads only, and sets nothing on the
 * document. WriteFileAsync does not depend on the mapper, and neither method keeps state between
 * calls.
 */
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.DTOs;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Interfaces;
using SAPbobsCOM;

namespace CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Services
{
    public class InventoryCountingMappingService : IInventoryCountingMappingService
    {
        /// <summary>
        /// The result is never null here, though the return type allows it. doc must not be null,
        /// since reading doc.DocumentEntry on a null reference throws NullReferenceException.
        /// </summary>
        public InventoryCountingDTO? MapInventoryCounting(InventoryCounting doc)
        {
            // All four lists start empty, so a document with no counters or lines still yields []
            // instead of null; the loops below then fill them.
            var result = new InventoryCountingDTO()
            {
                DocumentEntry = doc.DocumentEntry,
                DocumentNumber = doc.DocumentNumber.ToString(),
                Series = doc.Series,
                CountDate = doc.CountDate,
                CountTime = doc.CountTime,
                SingleCounterType = doc.SingleCounterType,
                SingleCounterID = doc.SingleCounterID,
                DocumentStatus = doc.DocumentStatus,
                Remarks = doc.Remarks,
                Reference2 = doc.Reference2,
                BranchID = doc.BranchID,
                DocObjectCodeEx = doc.DocObjectCodeEx,
                FinancialPeriod = doc.FinancialPeriod,
                PeriodIndicator = doc.PeriodIndicator,
                CountingType = doc.CountingType,
                AttachmentEntry = doc.AttachmentEntry,
                YearEndDate = doc.YearEndDate,
                TeamCounters = [],
                IndividualCounters = [],
                InventoryCountingLines = [],
                InventoryCountingDocumentReferencesCollection = []
            };

            // With ?. a null collection turns the condition into i < null, which is false, so the
            // body never runs. Count is read again on every pass; a Count of 3 reads Item(0),
            // Item(1) and Item(2).
            for (int i = 0; i < doc.TeamCounters?.Count; i++)
            {
                var singleTeamCounterDoc = doc.TeamCounters.Item(i);
                result?.TeamCounters?.Add(new TeamCounter()
                {
                    DocumentEntry = singleTeamCounterDoc.DocumentEntry,
                    CounterID = singleTeamCounterDoc.CounterID,
                    CounterType = singleTeamCounterDoc.CounterType,
                    CounterName = singleTeamCounterDoc.CounterName,
                    CounterNumber = singleTeamCounterDoc.CounterNumber,
                    CounterVisualOrder = singleTeamCounterDoc.CounterVisualOrder,
                });
            }

            // Individual counters are copied the same way into their own list; the two counter
            // lists are kept apart and not merged.
            for (int i = 0; i < doc.IndividualCounters?.Count; i++)
            {
                var singleIndividualCounter = doc.IndividualCounters.Item(i);
                result?.IndividualCounters?.Add(new IndividualCounter()
                {
                    DocumentEntry = singleIndividualCounter.DocumentEntry,
                    CounterID = singleIndividualCounter.CounterID,
                    CounterType = singleIndividualCounter.CounterType,
                    CounterName = singleIndividualCounter.CounterName,
                    CounterNumber = singleIndividualCounter.CounterNumber,
                    CounterVisualOrder = singleIndividualCounter.CounterVisualOrder,
                });
            }

            // One DTO line per document row, in collection order. Each row's sub-collections are
            // copied before its DTO line is added at the end of this body.
            for (int i = 0; i < doc.InventoryCountingLines?.Count; i++)
            {
                var singleInventoryCountingLine = doc.InventoryCountingLines.Item(i);
                // Built with empty sub-lists that the three inner loops fill from this row's
                // collections only.
                InventoryCountingLine inventoryCountingLineDTO = new()
                {
                    DocumentEntry = singleInventoryCountingLine.DocumentEntry,
                    LineNumber = singleInventoryCountingLine.LineNumber,
                    ItemCode = singleInventoryCountingLine.ItemCode,
                    ItemDescription = singleInventoryCountingLine.ItemDescription,
                    Freeze = singleInventoryCountingLine.Freeze,
                    WarehouseCode = singleInventoryCountingLine.WarehouseCode,
                    BinEntry = singleInventoryCountingLine.BinEntry,
                    InWarehouseQuantity = singleInventoryCountingLine.InWarehouseQuantity,
                    Counted = singleInventoryCountingLine.Counted,
                    UoMCode = singleInventoryCountingLine.UoMCode,
                    BarCode = singleInventoryCountingLine.BarCode,
                    UoMCountedQuantity = singleInventoryCountingLine.UoMCountedQuantity,
                    ItemsPerUnit = singleInventoryCountingLine.ItemsPerUnit,
                    CountedQuantity = singleInventoryCountingLine.CountedQuantity,
                    Variance = singleInventoryCountingLine.Variance,
                    VariancePercentage = singleInventoryCountingLine.VariancePercentage,
                    VisualOrder = singleInventoryCountingLine.VisualOrder,
                    TargetEntry = singleInventoryCountingLine.TargetEntry,
                    TargetLine = singleInventoryCountingLine.TargetLine,
                    TargetType = singleInventoryCountingLine.TargetType,
                    TargetReference = singleInventoryCountingLine.TargetReference,
                    ProjectCode = singleInventoryCountingLine.ProjectCode,
                    Manufacturer = singleInventoryCountingLine.Manufacturer,
                    SupplierCatalogNo = singleInventoryCountingLine.SupplierCatalogNo,
                    PreferredVendor = singleInventoryCountingLine.PreferredVendor,
                    CostingCode = singleInventoryCountingLine.CostingCode,
                    CostingCode2 = singleInventoryCountingLine.CostingCode2,
                    CostingCode3 = singleInventoryCountingLine.CostingCode3,
                    CostingCode4 = singleInventoryCountingLine.CostingCode4,
                    CostingCode5 = singleInventoryCountingLine.CostingCode5,
                    Remarks = singleInventoryCountingLine.Remarks,
                    LineStatus = singleInventoryCountingLine.LineStatus,
                    CounterType = singleInventoryCountingLine.CounterType,
                    CounterID = singleInventoryCountingLine.CounterID,
                    MultipleCounterRole = singleInventoryCountingLine.MultipleCounterRole,
                    WeightOfRecycledPlastic = singleInventoryCountingLine.WeightOfRecycledPlastic,
                    PlasticPackageExemptionReason = singleInventoryCountingLine.PlasticPackageExemptionReason,
                    InventoryCountingLineUoMs = [],
                    InventoryCountingSerialNumbers = [],
                    InventoryCountingBatchNumbers = []
                };

                // The inner loops use j over the current row's own collections, so entries from
                // different rows never mix.
                for (int j = 0; j < singleInventoryCountingLine.InventoryCountingLineUoMs?.Count; j++)
                {
                    var singleUomitem = singleInventoryCountingLine.InventoryCountingLineUoMs.Item(j);
                    inventoryCountingLineDTO.InventoryCountingLineUoMs?.Add(new InventoryCountingLineUoM()
                    {
                        DocumentEntry = singleUomitem.DocumentEntry,
                        LineNumber = singleUomitem.LineNumber,
                        ChildNumber = singleUomitem.ChildNumber,
                        UoMCountedQuantity = singleUomitem.UoMCountedQuantity,
                        ItemsPerUnit = singleUomitem.ItemsPerUnit,
                        CountedQuantity = singleUomitem.CountedQuantity,
                        UoMCode = singleUomitem.UoMCode,
                        BarCode = singleUomitem.BarCode,
                        CounterType = singleUomitem.CounterType,
                        CounterID = singleUomitem.CounterID,
                        MultipleCounterRole = singleUomitem.MultipleCounterRole
                    });
                }

                // Serial entries keep the CounterType and CounterID they have on the document;
                // Sync later ignores that CounterType when writing them back.
                for (int j = 0; j < singleInventoryCountingLine.InventoryCountingSerialNumbers?.Count; j++)
                {
                    var singleSerialNumber = singleInventoryCountingLine.InventoryCountingSerialNumbers.Item(j);

                    inventoryCountingLineDTO.InventoryCountingSerialNumbers?.Add(new InventoryCountingSerialNumberDTO()
                    {
                        BaseLineNumber = singleSerialNumber.BaseLineNumber,
                        CounterID = singleSerialNumber.CounterID,
                        CounterType = singleSerialNumber.CounterType,
                        InternalSerialNumber = singleSerialNumber.InternalSerialNumber,
                        MultipleCounterRole = singleSerialNumber.MultipleCounterRole,
                        Quantity = singleSerialNumber.Quantity,
                    });
                }

                for (int j = 0; j < singleInventoryCountingLine.InventoryCountingBatchNumbers?.Count; j++)
                {
                    var singleBatchNumber = singleInventoryCountingLine.InventoryCountingBatchNumbers.Item(j);
                    // DateTime.MinValue in either date becomes null, so the JSON carries null
                    // rather than 0001-01-01; any other date is copied unchanged.
                    inventoryCountingLineDTO.InventoryCountingBatchNumbers?.Add(new InventoryCountingBatchNumberDTO()
                    {
                        BaseLineNumber = singleBatchNumber.BaseLineNumber,
                        BatchNumber = singleBatchNumber.BatchNumber,
                        CounterID = singleBatchNumber.CounterID,
                        CounterType = singleBatchNumber.CounterType,
                        ExpiryDate = singleBatchNumber.ExpiryDate == DateTime.MinValue ? null : singleBatchNumber.ExpiryDate,
                        ManufactureDate = singleBatchNumber.ManufactureDate == DateTime.MinValue ? null : singleBatchNumber.ManufactureDate,
                        MultipleCounterRole = singleBatchNumber.MultipleCounterRole,
                        Quantity = singleBatchNumber.Quantity,
                    });
                }
                // Added only after all three inner loops have run for this row.
                result?.InventoryCountingLines?.Add(inventoryCountingLineDTO);
            }
            return result;
        }

        /// <summary>
        /// Writes request under Requests as &lt;new
        /// GUID&gt;_&lt;docEntry&gt;_&lt;counterType&gt;_&lt;counterId&gt;.json; docEntry 15,
        /// counterType 1 and counterId 7 give "&lt;guid&gt;_15_1_7.json". The GUID keeps repeated
        /// calls for the same document and counter from overwriting each other. Returns true once
        /// the text is written, and false on any exception.
        /// </summary>
        public async Task<bool> WriteFileAsync(string request, int docEntry, int counterType, int counterId)
        {
            try
            {
                var fileName = Path.Combine("Requests", $"{Guid.NewGuid()}_{docEntry}_{counterType}_{counterId}.json");
                // Creates the folder relative to the current working directory if it is missing,
                // and does nothing if it exists; without it the write would fail with
                // DirectoryNotFoundException.
                Directory.CreateDirectory("Requests");
                // Writes the whole string as UTF-8 without a byte order mark.
                await File.WriteAllTextAsync(fileName, request);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a denied path or a full disk, ends here. The caller sees
                // only false, and the exception itself is not passed on.
                return false;
            }
        }
    }
}
