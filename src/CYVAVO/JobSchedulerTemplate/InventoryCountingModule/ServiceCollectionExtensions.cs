using CYVAVO.JobSchedulerTemplate.Data.Repositories.SAP;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Interfaces;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CYVAVO.JobSchedulerTemplate.InventoryCountingModule;

/// <summary>
/// Extension methods for registering services for the InventoryCountingModule.
/// </summary>
public static class ServiceCollectionExtensions
{
	/// <summary>
	/// Registers module-specific services, scoped repositories, and jobs.
	/// </summary>
	/// <param name="services">The service collection.</param>
	/// <returns>The updated service collection.</returns>
	public static IServiceCollection AddModuleServices(this IServiceCollection services)
	{
		// Scoped services are created per scope, so one job run shares a single repository and
		// sync service only when it is resolved in one scope.
		services.AddScoped<IInventoryCountingMappingService, InventoryCountingMappingService>();
		services.AddScoped<IInventoryCountingSyncService, InventoryCountingSyncService>();
		services.AddScoped<DocumentsRepository>();

		// Transient, so every resolution of the job or registrator gets a new instance with its
		// own dependencies.
		services.AddTransient<seltetor.WebApi.UpdateInventoryCountingJob>();
		services.AddTransient<JobRegistrator>();
		return services;
	}
}
