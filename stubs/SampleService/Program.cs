// Stand-in for the SOAP web services the tool is pointed at: a small service on ASP.NET Core with
// SoapCore that computes each answer from the request. Start it with --urls http://127.0.0.1:PORT;
// its WSDL is at /SampleService.asmx?wsdl.
using System.ServiceModel;
using SoapCore;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSoapCore();
builder.Services.AddSingleton<SampleService>();
var app = builder.Build();
((IApplicationBuilder)app).UseSoapEndpoint<SampleService>("/SampleService.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
app.Run();

public enum Op { Plus, Minus }

public class Item
{
    public string Name { get; set; }
    public int Qty { get; set; }
}

[ServiceContract]
public class SampleService
{
    [OperationContract]
    public int Add(int a, int b) => a + b;

    [OperationContract]
    public int Apply(Op op, int a, int b) => op == Op.Plus ? a + b : a - b;

    [OperationContract]
    public int Total(Item[] items) => items?.Where(i => i != null).Sum(i => i.Qty) ?? 0;

    // One item a comma-separated name, its Qty the name's length.
    [OperationContract]
    public Item[] Split(string names) =>
        (names ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(n => new Item { Name = n, Qty = n.Length }).ToArray();
}
