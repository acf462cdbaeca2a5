// Starts the web API of part 010 (ERP.EB controllers) with appsettings.json from the program's folder.
await ERP.EB.Host.ErpEbHost.Build(args).RunAsync();
