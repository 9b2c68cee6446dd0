using CostStandards.Client.StateManagement;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;

namespace CostStandards.Client.Services
{
    public static class ServiceRegistration
    {
        /// <summary>The app's own services, as Program registers them (the tests use it too).</summary>
        public static IServiceCollection AddCostStandardsServices(this IServiceCollection services)
        {
            services.AddMudServices();
            services.AddScoped<ApiManagerService>();
            services.AddScoped<UserState>();
            services.AddScoped<UserData>();
            return services;
        }
    }
}
