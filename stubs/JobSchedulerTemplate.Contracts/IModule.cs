// Stand-in for the host program's module contract: the job scheduler host that loads modules is
// its maker's and can't be had here, so this holds only the four methods a module implements.
using Microsoft.Extensions.DependencyInjection;

namespace CYVAVO.JobSchedulerTemplate.Contracts
{
    /// <summary>
    /// A plug-in that the host creates and then asks to add its logging, services, controllers and
    /// jobs.
    /// </summary>
    public interface IModule
    {
        void ConfigureLogging(IServiceCollection serviceCollection, string logDirectory);

        void RegisterServices(IServiceCollection serviceCollection);

        void RegisterControllers(IServiceCollection serviceCollection);

        void RegisterJobs(IServiceProvider serviceProvider);
    }
}
