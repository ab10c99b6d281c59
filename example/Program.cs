// Fetches one image's manifest, layers, config and tags, with the classes joined as a program would join them.
// Usage: dotnet run --project example -- PROTOCOL IMAGE_CONFIG_JSON [PAGE PAGE_SIZE]
// The registry token is read from REGISTRY_TOKEN.
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Mddso.Common.Models;
using Mddso.Common.Models.Pagination;
using jalridex.mdss.eventbus.common;
using Jalridex.Mddso.Containers.EventBus;
using Jalridex.Mddso.Containers.Handlers;
using Jalridex.Mddso.Containers.Helpers;
using Jalridex.Mddso.Containers.Models;

// Names match ProtocolType members without regard to case, so "quay" works; an unknown name throws
// here, before the try block, so it ends the program instead of printing an error line.
var protocol = Enum.Parse<ProtocolType>(args[0], ignoreCase: true);
// The Web options match camelCase JSON names without regard to case, so
// {"image":{"name":"app","tag":"1.0"},"domain":"registry.example"} fills Image and Domain.
var imageConfig = JsonSerializer.Deserialize<ImageConfig>(args[1], JsonSerializerOptions.Web)!;
// Paging is used only when both PAGE and PAGE_SIZE are given; with three arguments the page number
// alone is ignored and all tags are listed.
var pagination = args.Length > 3 ? new Pagination { Page = int.Parse(args[2]), PageSize = int.Parse(args[3]) } : null;
var token = Environment.GetEnvironmentVariable("REGISTRY_TOKEN") ?? string.Empty;

// Every log level goes to standard error, so standard output holds only the layer, config, tags
// and error lines below.
using var loggerFactory = LoggerFactory.Create(builder => builder.AddConsole(options => options.LogToStandardErrorThreshold = LogLevel.Trace));
var httpClientHelper = new HttpClientHelper();
// The handler and ImageHelper share one HttpClientHelper. Published events stay in
// InMemoryEventBus, and the program never reads them.
var imageHandler = new ImageHandler(new RegistryApiEndpointBuilder(), new EventBusService(new InMemoryEventBus()), httpClientHelper,
    new ImageHelper(httpClientHelper), new FixedEventBusTenantProvider("example-tenant"), loggerFactory.CreateLogger<ImageHandler>());

try
{
    // The manifest comes first because the layers and the config entry are both taken from it.
    var manifest = await imageHandler.GetManifest(protocol, token, imageConfig);
    foreach (var layer in await imageHandler.GetLayersForImage(protocol, manifest, imageConfig))
    {
        Console.WriteLine($"layer  {layer.Digest} {layer.Size} {layer.Url}");
    }
    var config = imageHandler.BuildConfigInfo(imageConfig, protocol, manifest);
    Console.WriteLine($"config {config.Digest} {config.Size} {config.Url}");
    var tags = await imageHandler.ListTags(protocol, new ImageCredentials { AuthToken = token }, imageConfig, pagination);
    // A null tag list prints as an empty list.
    Console.WriteLine($"tags   {string.Join(", ", tags.Tags ?? [])} ({tags.TotalTags} in all)");
}
catch (Exception exception)
{
    Console.WriteLine($"error  {exception.Message}");
    // Exit code 1 for any failure in the handler calls, and 0 when all four steps succeed.
    return 1;
}
return 0;
