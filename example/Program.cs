// The host's part: MVC, the CMS (the stand-in in stubs/), the add-on and the default route.
using EPiServer;
using Ralmevan.SSMLEditor.Infrastructure;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllersWithViews();
builder.Services.AddCms();
builder.Services.AddSSMLEditor();

var app = builder.Build();
app.MapDefaultControllerRoute();
app.Run();

public partial class Program { }
