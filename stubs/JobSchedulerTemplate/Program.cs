// Stand-in for the job scheduler host, which is its maker's and can't be had here: it runs
// ASP.NET Core and Hangfire around the module and calls the module's IModule methods.
using CYVAVO.JobSchedulerTemplate.Contracts;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule;
using Hangfire;
using Hangfire.Console;
using Serilog.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddHangfire(configuration => configuration.UseInMemoryStorage().UseConsole());
builder.Services.AddHangfireServer();

IModule module = new InventoryCountingModule();
module.ConfigureLogging(builder.Services, "Logs");
module.RegisterServices(builder.Services);
module.RegisterControllers(builder.Services);
// The job's ILogger<T> lines go to the module's Serilog logger: its log file and the job console.
builder.Services.AddSingleton<ILoggerProvider>(services => new SerilogLoggerProvider(services.GetRequiredService<Serilog.ILogger>()));

var app = builder.Build();
app.UseHangfireDashboard();
app.MapControllers();
using (var scope = app.Services.CreateScope())
{
    module.RegisterJobs(scope.ServiceProvider);
}
app.Run();
