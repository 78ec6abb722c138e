using Hangfire;
using Microsoft.Extensions.Configuration;

namespace CYVAVO.JobSchedulerTemplate.InventoryCountingModule;

/// <summary>
/// Registers Hangfire jobs for the InventoryCountingModule.
/// </summary>
public class JobRegistrator
{
	/// <summary>
	/// This instance is captured in the recurring job expression; Hangfire stores only the method
	/// call and resolves a new job instance when each run starts.
	/// </summary>
	private readonly seltetor.WebApi.UpdateInventoryCountingJob _updateInventoryCountingJob;
	private readonly IBackgroundJobClient backgroundJobs;
	private readonly IConfiguration _configuration;

	/// <summary>
	/// Initializes a new instance of the <see cref="JobRegistrator"/> class.
	/// </summary>
	/// <param name="updateInventoryCountingJob">The update inventory counting job service.</param>
	/// <param name="backgroundJobs">The background job client.</param>
	/// <param name="configuration">The configuration instance.</param>
	public JobRegistrator(seltetor.WebApi.UpdateInventoryCountingJob updateInventoryCountingJob, IBackgroundJobClient backgroundJobs, IConfiguration configuration)
	{
		_updateInventoryCountingJob = updateInventoryCountingJob;
		this.backgroundJobs = backgroundJobs;
		_configuration = configuration;
	}

	/// <summary>
	/// Registers all Hangfire jobs for this module.
	/// </summary>
	public void RegisterJobs()
	{
		var cron = _configuration["Jobs:UpdateInventoryCountingJobCron"];
		if (string.IsNullOrWhiteSpace(cron))
			throw new InvalidOperationException("Cron expression for UpdateInventoryCountingJob is missing in appsettings.json");
		// The fixed id means a restart updates the existing schedule instead of adding a second
		// one.
		RecurringJob.AddOrUpdate("UpdateInventoryCountingJob", () => _updateInventoryCountingJob.RunAsync(), cron);
	}
}
