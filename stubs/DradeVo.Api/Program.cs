// Runs the DradeVo server stand-in alone: dotnet run --project stubs/DradeVo.Api -- --urls http://127.0.0.1:5080 [--seed path]
namespace DradeVo.Api
{
    static class Program
    {
        static async Task Main(string[] args)
        {
            string url = "http://127.0.0.1:5080", seed = null;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--urls") url = args[i + 1];
                if (args[i] == "--seed") seed = args[i + 1];
            }
            var app = await ApiServer.StartAsync(url, seed);
            Console.WriteLine("DradeVo API listening on " + string.Join(", ", app.Urls) + " (ApiUri = <url>/api/, TokenUri = <url>/token)");
            await app.WaitForShutdownAsync();
        }
    }
}
