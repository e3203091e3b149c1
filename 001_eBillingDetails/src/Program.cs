/*
 * Configures in-memory session storage, binds AppCustomSettings from configuration and serves MVC
 * controllers with views, including area routes.
 */
using System.IO;
using eBilling_Details.Settings;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddDistributedMemoryCache();
builder.Services.AddSession();
builder.Services.Configure<AppCustomSettings>(builder.Configuration.GetSection("AppCustomSettings"));
// A null naming policy keeps the C# property names, so JSON carries keys such as strError and
// ProdLST exactly as the tests read them.
builder.Services.AddControllersWithViews().AddJsonOptions(options => options.JsonSerializerOptions.PropertyNamingPolicy = null);

var app = builder.Build();

if (!app.Environment.IsDevelopment())
{
    app.UseExceptionHandler("/Home/Error");
}
app.UseStaticFiles();
// Packages under node_modules are served at /lib.
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(app.Environment.ContentRootPath, "node_modules")), RequestPath = "/lib" });
app.UseRouting();
// Session is added after routing and before the endpoints so that controllers can read it.
app.UseSession();

// Area routes are tried before the default one.
app.MapControllerRoute(name: "areas", pattern: "{area:exists}/{controller=Home}/{action=Index}/{id?}");
app.MapControllerRoute(name: "default", pattern: "{controller=Home}/{action=Index}/{id?}");

app.Run();

public partial class Program { }
