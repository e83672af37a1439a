/*
 * Registers the virtual classroom service and its provider integrations with dependency injection.
 * Each Add method follows the same pattern: it fills a fresh options object by running the
 * caller's callback at once, registers that same configuration through ToAction with
 * data-annotation validation at startup, and then registers the provider's clients and adapter.
 * The top-level method decides which integrations to add from the options as filled at
 * registration time, so a provider whose options stay null gets no adapter, and asking the factory
 * for it fails at that call.
 */
using System.Diagnostics.CodeAnalysis;
using Azure.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Graph;
using Microsoft.Extensions.Options;
using Refit;

namespace Substantive.ConnectServices.VirtualClassroom;

public static class ServiceCollectionExtensions
{
    public static void AddVirtualClassroomService(
        this IServiceCollection services,
        Action<VirtualClassroomOptions>? configureOptions = null)
    {
        ArgumentNullException.ThrowIfNull(services);

        // The callback runs here, during registration, so its values are fixed now; a null
        // callback leaves both provider options null and neither integration is registered.
        var serviceOptions = new VirtualClassroomOptions();
        configureOptions?.Invoke(serviceOptions);

        // ToAction cannot return null here because serviceOptions was just constructed, so
        // Configure always receives a delegate.
        services
            .AddOptionsWithValidateOnStart<VirtualClassroomOptions>()
            .Configure(serviceOptions.ToAction())
            .ValidateDataAnnotations();

        // Checked against the registration-time instance, not the resolved options, so later
        // Configure calls elsewhere cannot switch a provider on or off.
        if (serviceOptions.BrainCertIntegrationOptions is not null)
        {
            services.AddBrainCertIntegration(serviceOptions.BrainCertIntegrationOptions.ToAction());
        }

        if (serviceOptions.MsTeamsOptions is not null)
        {
            services.AddMsTeamsWebinarIntegration(serviceOptions.MsTeamsOptions.ToAction());
        }

        // Both are transient, so each resolution gets a new factory and service, and the service
        // asks the factory for an adapter on every call.
        services.AddTransient<IVirtualClassroomAdapterFactory, VirtualClassroomAdapterFactory>();
        services.AddTransient<IVirtualClassroomService, VirtualClassroomService>();
    }

    [return: NotNullIfNotNull(nameof(wrappedOptions))]
    public static Action<VirtualClassroomOptions>? ToAction(
        [NotNullIfNotNull(nameof(wrappedOptions))] this VirtualClassroomOptions? wrappedOptions)
    {
        // Returns null only for null input; otherwise the delegate assigns the two provider option
        // properties onto the options instance the framework builds.
        return wrappedOptions == null ? null : options =>
        {
            options.BrainCertIntegrationOptions = wrappedOptions.BrainCertIntegrationOptions;
            options.MsTeamsOptions = wrappedOptions.MsTeamsOptions;
        };
    }

    internal static void AddBrainCertIntegration(
        this IServiceCollection services,
        Action<BrainCertOptions>? configureOptions = null)
    {
        ArgumentNullException.ThrowIfNull(services);

        BrainCertOptions serviceOptions = new BrainCertOptions();
        configureOptions?.Invoke(serviceOptions);

        services
            .AddOptionsWithValidateOnStart<BrainCertOptions>()
            .Configure(serviceOptions.ToAction())
            .ValidateDataAnnotations();

        // The handlers are registered as services because AddHttpMessageHandler resolves them from
        // the container when it builds the client's handler chain.
        services.AddTransient<BrainCertAdapter>();
        services.AddTransient<BrainCertAuthHandler>();
        services.AddTransient<BrainCertRewriteResponseHandler>();
        // Handlers run in the order added: an outgoing request passes the auth handler before the
        // rewrite handler, and the response passes them in reverse.
        services.AddRefitClient<IBrainCertApi>()
            .ConfigureHttpClient(client => client.BaseAddress = new Uri("https://api.braincert.com/v2"))
            .AddHttpMessageHandler<BrainCertAuthHandler>()
            .AddHttpMessageHandler<BrainCertRewriteResponseHandler>();
    }

    [return: NotNullIfNotNull(nameof(wrappedOptions))]
    internal static Action<BrainCertOptions>? ToAction(
        [NotNullIfNotNull(nameof(wrappedOptions))] this BrainCertOptions? wrappedOptions)
    {
        return wrappedOptions == null ? null : options =>
        {
            options.ApiKey = wrappedOptions.ApiKey;
        };
    }

    internal static void AddMsTeamsWebinarIntegration(
        this IServiceCollection services,
        Action<MsTeamsOptions>? configureOptions = null)
    {
        ArgumentNullException.ThrowIfNull(services);

        MsTeamsOptions serviceOptions = new MsTeamsOptions();
        configureOptions?.Invoke(serviceOptions);

        services
            .AddOptionsWithValidateOnStart<MsTeamsOptions>()
            .Configure(serviceOptions.ToAction())
            .ValidateDataAnnotations();

        // Register the ClientSecretCredential
        services.AddSingleton<ClientSecretCredential>(sp =>
            new ClientSecretCredential(serviceOptions.TenantId, serviceOptions.ClientId, serviceOptions.ClientSecret));

        // The Graph client below takes its HttpClient from IHttpClientFactory.
        services.AddHttpClient();

        // Register the GraphServiceClient
        services.AddScoped<GraphServiceClient>(sp =>
        {
            // The credential comes from the singleton registration, so every scope shares one
            // instance built from the registration-time tenant, client id and secret rather than
            // from the resolved options.
            var clientSecretCredential = sp.GetRequiredService<ClientSecretCredential>();
            var httpClientFactory = sp.GetRequiredService<IHttpClientFactory>();

            var httpClient = httpClientFactory.CreateClient();

            // The .default scope requests the application permissions already granted to the app
            // registration, as the client-credentials flow requires.
            return new GraphServiceClient(
                httpClient,
                clientSecretCredential,
                ["https://graph.microsoft.com/.default"]);
        });

        services.AddTransient<MsTeamsAdapter>();
    }

    [return: NotNullIfNotNull(nameof(wrappedOptions))]
    internal static Action<MsTeamsOptions>? ToAction(
        [NotNullIfNotNull(nameof(wrappedOptions))] this MsTeamsOptions? wrappedOptions)
    {
        return wrappedOptions == null ? null : options =>
        {
            options.TenantId = wrappedOptions.TenantId;
            options.ClientId = wrappedOptions.ClientId;
            options.ClientSecret = wrappedOptions.ClientSecret;
        };
    }
}
