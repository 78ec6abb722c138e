/*
 * Writes counted quantities from an InventoryCountingDTO back onto a live SAPbobsCOM
 * InventoryCounting, changing only the COM object. Nothing here saves the document, so the caller
 * must do that after Sync returns. For each DTO line marked counted, Sync scans the document rows
 * with the same ItemCode and LineNumber, updates the row owned by the line's counter, and marks
 * each scanned matching row counted. If that row is not found and fewer matching rows than
 * counters were seen, a new row is appended with the line's quantity, serial and batch entries.
 * The service keeps no state between calls.
 */
using System.Linq;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.DTOs;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Interfaces;
using SAPbobsCOM;

namespace CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Services
{
    public class InventoryCountingSyncService : IInventoryCountingSyncService
    {
        /// <summary>
        /// dto.InventoryCountingLines must not be null, as foreach over null throws. DTO lines are
        /// handled one by one in list order, and a row appended for one line is visible to the scan
        /// for later lines.
        /// </summary>
        public void Sync(InventoryCounting doc, InventoryCountingDTO dto)
        {
            // Total counters on the document, read once before any row is appended; the scan for
            // one DTO line stops after this many matching rows. With 0 counters that stop never
            // fires, since lines is at least 1 when compared.
            var counters = doc.TeamCounters.Count + doc.IndividualCounters.Count;

            foreach (var line in dto.InventoryCountingLines)
            {
                // Reset for each DTO line: lines counts the matching rows seen, and lineHandled
                // records that no new row is needed.
                var lines = 0;
                var lineHandled = false;
                // Individual counters stay individual; any other CounterType maps to team counters.
                var counterType = line.CounterType == CounterTypeEnum.ctIndividualCounters ? CounterTypeEnum.ctIndividualCounters : CounterTypeEnum.ctTeamCounters;

                // An uncounted DTO line changes nothing, not even the Counted flag of its matching
                // rows.
                if (line.Counted != BoYesNoEnum.tYES)
                {
                    continue;
                }

                for (int i = 0; i < doc.InventoryCountingLines.Count; i++)
                {
                    var sapLine = doc.InventoryCountingLines.Item(i);
                    // Rows of other items or other line numbers do not count toward lines.
                    if (sapLine.ItemCode != line.ItemCode || sapLine.LineNumber != line.LineNumber)
                    {
                        continue;
                    }

                    if (sapLine.CounterID == line.CounterID && sapLine.CounterType == counterType)
                    {
                        // The counter's own line is updated here, so no line is appended below.
                        lineHandled = true;
                        sapLine.CountedQuantity = line.CountedQuantity;
                        if (line.UoMCountedQuantity != null)
                        {
                            sapLine.UoMCountedQuantity = (double)line.UoMCountedQuantity;
                        }

                        // Existence is checked by InternalSerialNumber alone, so a serial already
                        // on this row is not added again, whatever its CounterID.
                        if (line.InventoryCountingSerialNumbers != null && line.InventoryCountingSerialNumbers.Any())
                        {
                            foreach (var serialNumber in line.InventoryCountingSerialNumbers)
                            {
                                var serialNumberExists = false;
                                for (int j = 0; j < sapLine.InventoryCountingSerialNumbers.Count; j++)
                                {
                                    var sapSerialNumber = sapLine.InventoryCountingSerialNumbers.Item(j);
                                    if (sapSerialNumber.InternalSerialNumber == serialNumber.InternalSerialNumber)
                                    {
                                        serialNumberExists = true;
                                        break;
                                    }
                                }

                                if (serialNumberExists)
                                {
                                    continue;
                                }

                                var newSerialNumber = sapLine.InventoryCountingSerialNumbers.Add();
                                newSerialNumber.InternalSerialNumber = serialNumber.InternalSerialNumber;
                                newSerialNumber.Quantity = serialNumber.Quantity;
                                newSerialNumber.CounterID = serialNumber.CounterID;
                                newSerialNumber.CounterType = counterType;
                                newSerialNumber.BaseLineNumber = serialNumber.BaseLineNumber;
                                newSerialNumber.MultipleCounterRole = serialNumber.MultipleCounterRole;
                            }
                        }


                        // Batches are matched on BatchNumber, the batch entry's own CounterID and
                        // the normalised counter type; a matching entry is left unchanged,
                        // quantity included.
                        if (line.InventoryCountingBatchNumbers != null && line.InventoryCountingBatchNumbers.Any())
                        {
                            foreach (var batchNumber in line.InventoryCountingBatchNumbers)
                            {
                                var batchNumberExists = false;
                                for (int j = 0; j < sapLine.InventoryCountingBatchNumbers.Count; j++)
                                {
                                    var sapBatchNumber = sapLine.InventoryCountingBatchNumbers.Item(j);
                                    if (sapBatchNumber.BatchNumber == batchNumber.BatchNumber && sapBatchNumber.CounterID == batchNumber.CounterID && sapBatchNumber.CounterType == counterType)
                                    {
                                        batchNumberExists = true;
                                        break;
                                    }
                                }

                                if (batchNumberExists)
                                {
                                    continue;
                                }

                                var newbatchNumber = sapLine.InventoryCountingBatchNumbers.Add();
                                newbatchNumber.BaseLineNumber = batchNumber.BaseLineNumber;
                                newbatchNumber.BatchNumber = batchNumber.BatchNumber;
                                newbatchNumber.CounterID = batchNumber.CounterID;
                                newbatchNumber.CounterType = counterType;
                                newbatchNumber.Quantity = batchNumber.Quantity;
                                newbatchNumber.MultipleCounterRole = batchNumber.MultipleCounterRole;
                                // Dates are set only when present, so a null from the mapper's
                                // MinValue handling leaves the new entry's date untouched.
                                if (batchNumber.ExpiryDate != null)
                                {
                                    newbatchNumber.ExpiryDate = batchNumber.ExpiryDate.Value;
                                }
                                if (batchNumber.ManufactureDate != null)
                                {
                                    newbatchNumber.ManufactureDate = batchNumber.ManufactureDate.Value;
                                }
                            }
                        }
                    }

                    // Reached for every matching row, whether the counter's own or another's, so
                    // each gets the DTO line's Counted value, which is tYES at this point.
                    lines += 1;
                    sapLine.Counted = line.Counted;
                    // Once as many matching rows as counters have been seen, the line counts as
                    // handled whether or not its own row was among them, so no row is appended;
                    // rows after that are not visited.
                    if (lines == counters)
                    {
                        lineHandled = true;
                        break;
                    }
                }

                if (lineHandled)
                {
                    continue;
                }

                // Reached when the counter's own line was not found and fewer matching lines than
                // counters were seen; a new line is appended for this DTO line's counter.
                doc.InventoryCountingLines.Add();
                // The row created by Add is read back at the last index, Count - 1, before its
                // fields are set.
                var sapLineNew = doc.InventoryCountingLines.Item(doc.InventoryCountingLines.Count - 1);
                sapLineNew.ItemCode = line.ItemCode;
                sapLineNew.LineNumber = line.LineNumber;
                sapLineNew.CounterID = line.CounterID;
                sapLineNew.CounterType = counterType;
                sapLineNew.Counted = line.Counted;
                sapLineNew.CountedQuantity = line.CountedQuantity;
                sapLineNew.WarehouseCode = line.WarehouseCode;

                // Same null rule as for an existing row: the UoM quantity is written only when the
                // DTO has one.
                if (line.UoMCountedQuantity != null)
                {
                    sapLineNew.UoMCountedQuantity = (double)line.UoMCountedQuantity;
                }

                // On the new row, serials and batches are added without the existence checks used
                // for an existing row, each with the line's normalised counter type.
                if (line.InventoryCountingSerialNumbers != null && line.InventoryCountingSerialNumbers.Any())
                {
                    foreach (var serialNumber in line.InventoryCountingSerialNumbers)
                    {
                        var newSerialNumber = sapLineNew.InventoryCountingSerialNumbers.Add();
                        newSerialNumber.InternalSerialNumber = serialNumber.InternalSerialNumber;
                        newSerialNumber.Quantity = serialNumber.Quantity;
                        newSerialNumber.CounterID = serialNumber.CounterID;
                        newSerialNumber.CounterType = counterType;
                        newSerialNumber.BaseLineNumber = serialNumber.BaseLineNumber;
                        newSerialNumber.MultipleCounterRole = serialNumber.MultipleCounterRole;
                    }
                }

                if (line.InventoryCountingBatchNumbers != null && line.InventoryCountingBatchNumbers.Any())
                {
                    foreach (var batchNumber in line.InventoryCountingBatchNumbers)
                    {
                        var newbatchNumber = sapLineNew.InventoryCountingBatchNumbers.Add();
                        newbatchNumber.BaseLineNumber = batchNumber.BaseLineNumber;
                        newbatchNumber.BatchNumber = batchNumber.BatchNumber;
                        newbatchNumber.CounterID = batchNumber.CounterID;
                        newbatchNumber.CounterType = counterType;
                        newbatchNumber.Quantity = batchNumber.Quantity;
                        newbatchNumber.MultipleCounterRole = batchNumber.MultipleCounterRole;
                        if (batchNumber.ExpiryDate != null)
                        {
                            newbatchNumber.ExpiryDate = batchNumber.ExpiryDate.Value;
                        }
                        if (batchNumber.ManufactureDate != null)
                        {
                            newbatchNumber.ManufactureDate = batchNumber.ManufactureDate.Value;
                        }
                    }
                }
            }
        }
    }
}
