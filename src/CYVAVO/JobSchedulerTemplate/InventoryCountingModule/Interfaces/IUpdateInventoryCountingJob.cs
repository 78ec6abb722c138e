namespace CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Interfaces
{
    /// <summary>
    /// The recurring job that applies stored count requests to inventory counting documents.
    /// </summary>
    public interface IUpdateInventoryCountingJob
    {
        Task RunAsync();
    }
}
