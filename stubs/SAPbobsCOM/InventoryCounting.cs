// Stand-in for the SAP Business One DI API (SAPbobsCOM): an inventory counting document with its
// counters, lines and the lines' rows. Row types take other names than the DI API's, which the
// module's DTOs already use.
namespace SAPbobsCOM
{
    public class InventoryCounting
    {
        public int DocumentEntry { get; set; }
        public int DocumentNumber { get; set; }
        public int Series { get; set; }
        public DateTime CountDate { get; set; }
        public DateTime CountTime { get; set; }
        public CounterTypeEnum SingleCounterType { get; set; }
        public int SingleCounterID { get; set; }
        public BoStatus DocumentStatus { get; set; }
        public string? Remarks { get; set; }
        public string? Reference2 { get; set; }
        public int BranchID { get; set; }
        public string? DocObjectCodeEx { get; set; }
        public int FinancialPeriod { get; set; }
        public string? PeriodIndicator { get; set; }
        public ValuationMethodTypeEnum CountingType { get; set; }
        public int AttachmentEntry { get; set; }
        public DateTime YearEndDate { get; set; }
        public InventoryCountingRows<InventoryCountingCounter> TeamCounters { get; set; } = new();
        public InventoryCountingRows<InventoryCountingCounter> IndividualCounters { get; set; } = new();
        public InventoryCountingRows<InventoryCountingDocumentLine> InventoryCountingLines { get; set; } = new();
    }

    /// <summary>
    /// A child collection: rows by zero-based index, and Add appends an empty row and returns it.
    /// </summary>
    public class InventoryCountingRows<T> : List<T> where T : new()
    {
        /// <summary>
        /// Because these rows are a List, this stub also lets code add a ready-made row, clear the
        /// rows, index them and query them with LINQ, as the tests do. The DI API's child
        /// collections are COM objects, not .NET lists.
        /// </summary>
        public T Item(int index) => this[index];

        public T Add()
        {
            var row = new T();
            Add(row);
            return row;
        }
    }

    /// <summary>
    /// A team or individual counter of the document.
    /// </summary>
    public class InventoryCountingCounter
    {
        public int DocumentEntry { get; set; }
        public int CounterID { get; set; }
        public CounterTypeEnum CounterType { get; set; }
        public string? CounterName { get; set; }
        public int CounterNumber { get; set; }
        public int CounterVisualOrder { get; set; }
    }

    public class InventoryCountingDocumentLine
    {
        public int DocumentEntry { get; set; }
        public int LineNumber { get; set; }
        public string? ItemCode { get; set; }
        public string? ItemDescription { get; set; }
        public BoYesNoEnum Freeze { get; set; }
        public string? WarehouseCode { get; set; }
        public int BinEntry { get; set; }
        public double InWarehouseQuantity { get; set; }
        public BoYesNoEnum Counted { get; set; }
        public string? UoMCode { get; set; }
        public string? BarCode { get; set; }
        public double UoMCountedQuantity { get; set; }
        public double ItemsPerUnit { get; set; }
        public double CountedQuantity { get; set; }
        public double Variance { get; set; }
        public double VariancePercentage { get; set; }
        public int VisualOrder { get; set; }
        public int TargetEntry { get; set; }
        public int TargetLine { get; set; }
        public TargetTypesEnum TargetType { get; set; }
        public string? TargetReference { get; set; }
        public string? ProjectCode { get; set; }
        public int Manufacturer { get; set; }
        public string? SupplierCatalogNo { get; set; }
        public string? PreferredVendor { get; set; }
        public string? CostingCode { get; set; }
        public string? CostingCode2 { get; set; }
        public string? CostingCode3 { get; set; }
        public string? CostingCode4 { get; set; }
        public string? CostingCode5 { get; set; }
        public string? Remarks { get; set; }
        public BoStatus LineStatus { get; set; }
        public CounterTypeEnum CounterType { get; set; }
        public int CounterID { get; set; }
        public InventoryMultipleCounterRoleEnum MultipleCounterRole { get; set; }
        public double WeightOfRecycledPlastic { get; set; }
        public int PlasticPackageExemptionReason { get; set; }
        public InventoryCountingRows<InventoryCountingDocumentLineUoM> InventoryCountingLineUoMs { get; set; } = new();
        public InventoryCountingRows<InventoryCountingSerialNumber> InventoryCountingSerialNumbers { get; set; } = new();
        public InventoryCountingRows<InventoryCountingBatchNumber> InventoryCountingBatchNumbers { get; set; } = new();
    }

    public class InventoryCountingDocumentLineUoM
    {
        public int DocumentEntry { get; set; }
        public int LineNumber { get; set; }
        public int ChildNumber { get; set; }
        public double UoMCountedQuantity { get; set; }
        public double ItemsPerUnit { get; set; }
        public double CountedQuantity { get; set; }
        public string? UoMCode { get; set; }
        public string? BarCode { get; set; }
        public CounterTypeEnum CounterType { get; set; }
        public int CounterID { get; set; }
        public InventoryMultipleCounterRoleEnum MultipleCounterRole { get; set; }
    }

    public class InventoryCountingSerialNumber
    {
        public int BaseLineNumber { get; set; }
        public int CounterID { get; set; }
        public CounterTypeEnum CounterType { get; set; }
        public string? InternalSerialNumber { get; set; }
        public InventoryMultipleCounterRoleEnum MultipleCounterRole { get; set; }
        public double Quantity { get; set; }
    }

    public class InventoryCountingBatchNumber
    {
        public int BaseLineNumber { get; set; }
        public string? BatchNumber { get; set; }
        public int CounterID { get; set; }
        public CounterTypeEnum CounterType { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime ManufactureDate { get; set; }
        public InventoryMultipleCounterRoleEnum MultipleCounterRole { get; set; }
        public double Quantity { get; set; }
    }
}
