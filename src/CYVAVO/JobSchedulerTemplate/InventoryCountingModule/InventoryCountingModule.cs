using CYVAVO.JobSchedulerTemplate.Contracts;
using Hangfire.Console.Extensions.Serilog;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Events;

namespace CYVAVO.JobSchedulerTemplate.InventoryCountingModule;

/// <summary>
/// Module class for the InventoryCountingModule.
/// Handles service, job, and logging registration for this module.
/// </summary>
public class InventoryCountingModule : IModule
{
	/// <summary>
	/// Initializes a new instance of the <see cref="InventoryCountingModule"/> class.
	/// </summary>
	public InventoryCountingModule()
	{
	}

	/// <summary>
	/// Configures module-specific logging.
	/// </summary>
	/// <param name="serviceCollection">The service collection.</param>
	/// <param name="logDirectory">The log directory path.</param>
	public void ConfigureLogging(IServiceCollection serviceCollection, string logDirectory)
	{
		// Module-specific logger
		var logger = new LoggerConfiguration()
			.MinimumLevel.Debug()
			.WriteTo.File(
				Path.Combine(logDirectory, "log-InventoryCountingModule-.txt"),
				outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
				rollingInterval: RollingInterval.Day,
				retainedFileCountLimit: 30)
			.WriteTo.Hangfire(restrictedToMinimumLevel: LogEventLevel.Information)
			.CreateLogger();
		// Registers this Serilog logger as the singleton Serilog.ILogger; the job itself logs
		// through Microsoft ILogger<T>, which this registration does not replace.
		serviceCollection.AddSingleton<Serilog.ILogger>(logger);
	}

	/// <summary>
	/// Registers controllers for this module.
	/// </summary>
	/// <param name="serviceCollection">The service collection.</param>
	public void RegisterControllers(IServiceCollection serviceCollection)
	{
		// Dynamically register controllers from this module's assembly
		serviceCollection.AddMvc().AddApplicationPart(typeof(InventoryCountingModule).Assembly).AddControllersAsServices();
	}

	/// <summary>
	/// Registers jobs for this module using the JobRegistrator.
	/// </summary>
	/// <param name="serviceProvider">The service provider.</param>
	public void RegisterJobs(IServiceProvider serviceProvider)
	{
		// Must run after RegisterServices, since JobRegistrator comes from AddModuleServices and
		// GetRequiredService throws if it is not registered.
		var jobRegistrator = serviceProvider.GetRequiredService<JobRegistrator>();
		jobRegistrator.RegisterJobs();
	}

	/// <summary>
	/// Registers services for this module.
	/// </summary>
	/// <param name="serviceCollection">The service collection.</param>
	public void RegisterServices(IServiceCollection serviceCollection)
	{
		// Register module-specific services here
		serviceCollection.AddModuleServices();
	}
}
