/*
 * Drives InventoryCountingModule through its IModule methods in the order the host uses: logging,
 * services, controllers, then jobs from a scope's provider. The tests check four things: the
 * recurring update job is stored with the configured cron, a missing cron makes RegisterJobs fail,
 * the controller serves a document and stores a posted request, and the module's Serilog logger
 * writes to a daily file under Logs. Each test opens a TestCompany with using, so it is disposed
 * when the test ends.
 */
using System.Text.Json;
using CYVAVO.JobSchedulerTemplate.Contracts;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Controllers;
using Hangfire;
using Hangfire.Storage;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using seltetor.WebApi;
using Module = CYVAVO.JobSchedulerTemplate.InventoryCountingModule.InventoryCountingModule;

namespace InventoryCountingModule.Tests
{
    public class InventoryCountingModuleTests
    {
        [Fact]
        public void The_host_start_stores_the_recurring_job_with_the_configured_cron()
        {
            using var company = new TestCompany();
            // The argument is the cron setting that RegisterJobs is expected to read.
            var services = TestCompany.Services("*/5 * * * *");
            services.AddHangfire(configuration => configuration.UseInMemoryStorage());
            IModule module = new Module();
            module.ConfigureLogging(services, "Logs");
            module.RegisterServices(services);
            module.RegisterControllers(services);
            // As in the host, RegisterJobs gets the provider of a scope rather than the root
            // provider.
            using var scope = services.BuildServiceProvider().CreateScope();

            module.RegisterJobs(scope.ServiceProvider);

            using var connection = JobStorage.Current.GetConnection();
            // Exactly one recurring job must exist, with the id UpdateInventoryCountingJob, the
            // configured cron and the job class as its type.
            var job = Assert.Single(connection.GetRecurringJobs());
            Assert.Equal(("UpdateInventoryCountingJob", "*/5 * * * *", typeof(UpdateInventoryCountingJob)), (job.Id, job.Cron, job.Job.Type));
        }

        [Fact]
        public void RegisterJobs_throws_when_the_cron_setting_is_missing()
        {
            using var company = new TestCompany();
            // Here RegisterServices alone is enough to reach RegisterJobs, so the failure comes
            // from the missing cron and not from logging or controller setup.
            var services = TestCompany.Services(cron: null);
            services.AddHangfire(configuration => configuration.UseInMemoryStorage());
            IModule module = new Module();
            module.RegisterServices(services);
            using var scope = services.BuildServiceProvider().CreateScope();

            var exception = Assert.Throws<InvalidOperationException>(() => module.RegisterJobs(scope.ServiceProvider));
            Assert.Contains("Cron expression", exception.Message);
        }

        [Fact]
        public async Task The_controller_returns_the_document_and_stores_a_posted_request()
        {
            using var company = new TestCompany(TestCompany.Document(4));
            var services = TestCompany.Services();
            IModule module = new Module();
            module.RegisterServices(services);
            module.RegisterControllers(services);
            using var scope = services.BuildServiceProvider().CreateScope();
            // ASP.NET Core does not put controllers in the container by default, so this resolve
            // only works if RegisterControllers registers the controller as a service.
            var controller = scope.ServiceProvider.GetRequiredService<InventoryCountingController>();

            Assert.Equal(4, controller.Get(4).Value!.InventoryCountingLines!.Count);
            using var request = JsonDocument.Parse("{\"Remarks\":\"counted\"}");
            // Counter type 12 is ctIndividualCounters, and the stored file name must end with the
            // route values in order: 4, 12 and 1.
            Assert.IsType<OkResult>(await controller.Post(4, 12, 1, request.RootElement));
            Assert.Matches(@"_4_12_1\.json$", Assert.Single(Directory.GetFiles("Requests")));
        }

        [Fact]
        public void ConfigureLogging_writes_to_the_daily_module_log_file()
        {
            using var company = new TestCompany();
            var services = new ServiceCollection();
            new Module().ConfigureLogging(services, "Logs");
            var logger = services.BuildServiceProvider().GetRequiredService<Serilog.ILogger>();

            logger.Information("Counted {Quantity}", 7);
            ((IDisposable)logger).Dispose();

            // The expected file name carries the local date as yyyyMMdd after
            // log-InventoryCountingModule-.
            var text = File.ReadAllText(Path.Combine("Logs", $"log-InventoryCountingModule-{DateTime.Now:yyyyMMdd}.txt"));
            // The output template must render the level as three letters and fill the message's
            // property, so {Quantity} becomes 7.
            Assert.Contains("[INF] Counted 7", text);
        }
    }
}
