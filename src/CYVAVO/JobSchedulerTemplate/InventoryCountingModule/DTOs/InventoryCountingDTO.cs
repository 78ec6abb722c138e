/*
 * Plain data classes that mirror a SAPbobsCOM inventory counting document as JSON: a header, its
 * team and individual counters, and its lines. Each line carries unit-of-measure, serial-number
 * and batch-number entries. The mapping service fills these classes from a live InventoryCounting.
 * The sync service reads the lines back to update that document, so names and types follow the
 * SAPbobsCOM properties they are copied to and from. Enum members use the SAPbobsCOM enum types
 * directly, and all but IndividualCounter.CounterType carry StringEnumConverter. None of the
 * classes holds logic or checks its values.
 */
using System;
using System.Collections.Generic;
using SAPbobsCOM;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYVAVO.JobSchedulerTemplate.InventoryCountingModule.DTOs
{
    /// <summary>
    /// Header of one counting document. The mapping service sets all four lists here to new lists,
    /// so a document without counters or lines still serialises them as empty arrays rather than
    /// null.
    /// </summary>
    public class InventoryCountingDTO
    {
        /// <summary>
        /// JsonProperty and JsonConverter are the Newtonsoft attributes; System.Text.Json, which
        /// the job and the controller use, ignores them.
        /// </summary>
        [JsonProperty("DocumentEntry")]
        public int DocumentEntry { get; set; }

        /// <summary>
        /// Holds the number as text: the mapping service stores doc.DocumentNumber.ToString(), so a
        /// document number 1042 becomes "1042".
        /// </summary>
        [JsonProperty("DocumentNumber")]
        public string? DocumentNumber { get; set; }

        [JsonProperty("Series")]
        public int Series { get; set; }

        [JsonProperty("CountDate")]
        public DateTime CountDate { get; set; }

        [JsonProperty("CountTime")]
        public DateTime CountTime { get; set; }

        /// <summary>
        /// Newtonsoft reads the enum by name, in any case, or by number and writes it by name.
        /// </summary>
        [JsonProperty("SingleCounterType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CounterTypeEnum SingleCounterType { get; set; }

        [JsonProperty("SingleCounterID")]
        public int SingleCounterID { get; set; }

        [JsonProperty("DocumentStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public BoStatus DocumentStatus { get; set; }

        [JsonProperty("Remarks")]
        public string? Remarks { get; set; }

        [JsonProperty("Reference2")]
        public string? Reference2 { get; set; }

        [JsonProperty("BranchID")]
        public int? BranchID { get; set; }

        [JsonProperty("DocObjectCodeEx")]
        public string? DocObjectCodeEx { get; set; }

        [JsonProperty("FinancialPeriod")]
        public int FinancialPeriod { get; set; }

        [JsonProperty("PeriodIndicator")]
        public string? PeriodIndicator { get; set; }

        [JsonProperty("CountingType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ValuationMethodTypeEnum CountingType { get; set; }

        [JsonProperty("AttachmentEntry")]
        public int? AttachmentEntry { get; set; }

        [JsonProperty("YearEndDate")]
        public DateTime? YearEndDate { get; set; }

        /// <summary>
        /// Filled in the order of the document's TeamCounters collection. Sync does not read this
        /// list; it takes its counter total from the SAPbobsCOM document instead.
        /// </summary>
        [JsonProperty("TeamCounters")]
        public List<TeamCounter>? TeamCounters { get; set; }

        [JsonProperty("IndividualCounters")]
        public List<IndividualCounter>? IndividualCounters { get; set; }

        /// <summary>
        /// Sync enumerates this list with foreach, so it must not be null when Sync is called; an
        /// empty list leaves the document unchanged.
        /// </summary>
        [JsonProperty("InventoryCountingLines")]
        public List<InventoryCountingLine>? InventoryCountingLines { get; set; }

        [JsonProperty("InventoryCountingDocumentReferencesCollection")]
        public List<object>? InventoryCountingDocumentReferencesCollection { get; set; }
    }

    public class TeamCounter
    {
        [JsonProperty("DocumentEntry")]
        public int DocumentEntry { get; set; }

        [JsonProperty("CounterID")]
        public int CounterID { get; set; }

        [JsonProperty("CounterType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CounterTypeEnum CounterType { get; set; }

        [JsonProperty("CounterName")]
        public string? CounterName { get; set; }

        [JsonProperty("CounterNumber")]
        public int CounterNumber { get; set; }

        [JsonProperty("CounterVisualOrder")]
        public int CounterVisualOrder { get; set; }
    }

    /// <summary>
    /// Same shape as TeamCounter, but the CounterType below has no StringEnumConverter. Unless the
    /// serializer settings add one, Newtonsoft writes it as a number, while every other enum in
    /// these classes is written by name.
    /// </summary>
    public class IndividualCounter
    {
        [JsonProperty("DocumentEntry")]
        public int DocumentEntry { get; set; }

        [JsonProperty("CounterID")]
        public int CounterID { get; set; }

        [JsonProperty("CounterType")]
        public CounterTypeEnum CounterType { get; set; }

        [JsonProperty("CounterName")]
        public string? CounterName { get; set; }

        [JsonProperty("CounterNumber")]
        public int CounterNumber { get; set; }

        [JsonProperty("CounterVisualOrder")]
        public int CounterVisualOrder { get; set; }
    }

    /// <summary>
    /// One row of the document. Sync finds the matching document rows by ItemCode plus LineNumber,
    /// and among those it picks the counter's own row by CounterID plus CounterType.
    /// </summary>
    public class InventoryCountingLine
    {
        [JsonProperty("DocumentEntry")]
        public int DocumentEntry { get; set; }

        [JsonProperty("LineNumber")]
        public int LineNumber { get; set; }

        [JsonProperty("ItemCode")]
        public string? ItemCode { get; set; }

        [JsonProperty("ItemDescription")]
        public string? ItemDescription { get; set; }

        [JsonProperty("Freeze")]
        [JsonConverter(typeof(StringEnumConverter))]
        public BoYesNoEnum Freeze { get; set; }

        [JsonProperty("WarehouseCode")]
        public string? WarehouseCode { get; set; }

        [JsonProperty("BinEntry")]
        public int? BinEntry { get; set; }

        /// <summary>
        /// Copied from the document by the mapper. Sync never writes this back, nor Variance,
        /// VariancePercentage, Freeze or the target fields.
        /// </summary>
        [JsonProperty("InWarehouseQuantity")]
        public double InWarehouseQuantity { get; set; }

        /// <summary>
        /// Sync skips any DTO line whose value is not tYES. For a tYES line, it copies tYES onto
        /// every document row with the same ItemCode and LineNumber that it passes while scanning.
        /// </summary>
        [JsonProperty("Counted")]
        [JsonConverter(typeof(StringEnumConverter))]
        public BoYesNoEnum Counted { get; set; }

        [JsonProperty("UoMCode")]
        public string? UoMCode { get; set; }

        [JsonProperty("BarCode")]
        public string? BarCode { get; set; }

        /// <summary>
        /// A null leaves the document's UoM quantity unchanged in Sync; any value, 0 included,
        /// overwrites it.
        /// </summary>
        [JsonProperty("UoMCountedQuantity")]
        public double? UoMCountedQuantity { get; set; }

        [JsonProperty("ItemsPerUnit")]
        public double? ItemsPerUnit { get; set; }

        /// <summary>
        /// Sync always writes this value, 0 included, to the counter's own row or to the row it
        /// appends.
        /// </summary>
        [JsonProperty("CountedQuantity")]
        public double CountedQuantity { get; set; }

        [JsonProperty("Variance")]
        public double Variance { get; set; }

        [JsonProperty("VariancePercentage")]
        public double VariancePercentage { get; set; }

        [JsonProperty("VisualOrder")]
        public int VisualOrder { get; set; }

        [JsonProperty("TargetEntry")]
        public int? TargetEntry { get; set; }

        [JsonProperty("TargetLine")]
        public int? TargetLine { get; set; }

        [JsonProperty("TargetType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetTypesEnum TargetType { get; set; }

        [JsonProperty("TargetReference")]
        public string? TargetReference { get; set; }

        [JsonProperty("ProjectCode")]
        public string? ProjectCode { get; set; }

        [JsonProperty("Manufacturer")]
        public int Manufacturer { get; set; }

        [JsonProperty("SupplierCatalogNo")]
        public string? SupplierCatalogNo { get; set; }

        [JsonProperty("PreferredVendor")]
        public string? PreferredVendor { get; set; }

        [JsonProperty("CostingCode")]
        public string? CostingCode { get; set; }

        [JsonProperty("CostingCode2")]
        public string? CostingCode2 { get; set; }

        [JsonProperty("CostingCode3")]
        public string? CostingCode3 { get; set; }

        [JsonProperty("CostingCode4")]
        public string? CostingCode4 { get; set; }

        [JsonProperty("CostingCode5")]
        public string? CostingCode5 { get; set; }

        [JsonProperty("Remarks")]
        public string? Remarks { get; set; }

        [JsonProperty("LineStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public BoStatus LineStatus { get; set; }

        /// <summary>
        /// The sync service maps ctIndividualCounters to individual counters and any other value
        /// to team counters.
        /// </summary>
        [JsonProperty("CounterType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CounterTypeEnum CounterType { get; set; }

        /// <summary>
        /// Compared with each document row's CounterID, together with the normalised CounterType,
        /// to find the counter's own row. A newly appended row gets this value when no such row is
        /// found.
        /// </summary>
        [JsonProperty("CounterID")]
        public int CounterID { get; set; }

        [JsonProperty("MultipleCounterRole")]
        [JsonConverter(typeof(StringEnumConverter))]
        public InventoryMultipleCounterRoleEnum MultipleCounterRole { get; set; }

        [JsonProperty("WeightOfRecycledPlastic")]
        public double? WeightOfRecycledPlastic { get; set; }

        [JsonProperty("PlasticPackageExemptionReason")]
        public int PlasticPackageExemptionReason { get; set; }

        /// <summary>
        /// Filled by the mapper from the row's UoM collection; Sync does not send these entries
        /// back to the document.
        /// </summary>
        [JsonProperty("InventoryCountingLineUoMs")]
        public List<InventoryCountingLineUoM>? InventoryCountingLineUoMs { get; set; }

        /// <summary>
        /// Sync adds each entry whose InternalSerialNumber is not yet on the counter's row,
        /// whatever counter it is under. Entries already there keep their quantity.
        /// </summary>
        [JsonProperty("InventoryCountingSerialNumbers")]
        public List<InventoryCountingSerialNumberDTO>? InventoryCountingSerialNumbers { get; set; }

        /// <summary>
        /// Sync adds each entry unless the row already holds one with the same BatchNumber,
        /// CounterID and normalised counter type.
        /// </summary>
        [JsonProperty("InventoryCountingBatchNumbers")]
        public List<InventoryCountingBatchNumberDTO>? InventoryCountingBatchNumbers { get; set; }

    }

    public class InventoryCountingLineUoM
    {
        [JsonProperty("DocumentEntry")]
        public int DocumentEntry { get; set; }

        [JsonProperty("LineNumber")]
        public int LineNumber { get; set; }

        [JsonProperty("ChildNumber")]
        public int ChildNumber { get; set; }

        [JsonProperty("UoMCountedQuantity")]
        public double? UoMCountedQuantity { get; set; }

        [JsonProperty("ItemsPerUnit")]
        public double ItemsPerUnit { get; set; }

        [JsonProperty("CountedQuantity")]
        public double? CountedQuantity { get; set; }

        [JsonProperty("UoMCode")]
        public string? UoMCode { get; set; }

        [JsonProperty("BarCode")]
        public string? BarCode { get; set; }

        [JsonProperty("CounterType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CounterTypeEnum CounterType { get; set; }

        [JsonProperty("CounterID")]
        public int CounterID { get; set; }

        [JsonProperty("MultipleCounterRole")]
        [JsonConverter(typeof(StringEnumConverter))]
        public InventoryMultipleCounterRoleEnum MultipleCounterRole { get; set; }
    }

    public class InventoryCountingSerialNumberDTO
    {
        [JsonProperty("BaseLineNumber")]
        public int BaseLineNumber { get; set; }

        [JsonProperty("CounterID")]
        public int CounterID { get; set; }

        /// <summary>
        /// Ignored by Sync, which writes the parent line's normalised counter type onto the new
        /// document entry instead.
        /// </summary>
        [JsonProperty("CounterType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CounterTypeEnum CounterType { get; set; }

        [JsonProperty("InternalSerialNumber")]
        public string? InternalSerialNumber { get; set; }

        [JsonProperty("MultipleCounterRole")]
        [JsonConverter(typeof(StringEnumConverter))]
        public InventoryMultipleCounterRoleEnum MultipleCounterRole { get; set; }

        [JsonProperty("Quantity")]
        public double Quantity { get; set; }
    }

    public class InventoryCountingBatchNumberDTO
    {
        [JsonProperty("BaseLineNumber")]
        public int BaseLineNumber { get; set; }

        [JsonProperty("BatchNumber")]
        public string? BatchNumber { get; set; }

        [JsonProperty("CounterID")]
        public int CounterID { get; set; }

        /// <summary>
        /// Like the serial entry's CounterType, this is ignored by Sync in favour of the parent
        /// line's normalised type, both when checking for an existing batch and when adding one.
        /// </summary>
        [JsonProperty("CounterType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CounterTypeEnum CounterType { get; set; }

        /// <summary>
        /// Null when the document holds DateTime.MinValue, which the mapper turns into null. Sync
        /// sets the date on a new batch entry only when it is not null.
        /// </summary>
        [JsonProperty("ExpiryDate")]
        public DateTime? ExpiryDate { get; set; }

        [JsonProperty("ManufactureDate")]
        public DateTime? ManufactureDate { get; set; }

        [JsonProperty("MultipleCounterRole")]
        [JsonConverter(typeof(StringEnumConverter))]
        public InventoryMultipleCounterRoleEnum MultipleCounterRole { get; set; }

        [JsonProperty("Quantity")]
        public double Quantity { get; set; }
    }
}
