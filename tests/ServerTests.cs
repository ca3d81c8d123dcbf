using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Core;
using Core.Classes;
using Xunit;

/// <summary>
/// Core.Initializing against the stand-in server, started here on a free port of this machine.
/// </summary>
[Collection("server")]
public class ServerTests : IDisposable
{
    private readonly HttpListener server;

    public ServerTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Initializing.ServerUrl = $"http://127.0.0.1:{port}/";
        server = StubServer.Start(Initializing.ServerUrl, Path.Combine(AppContext.BaseDirectory, "data"));
    }

    public void Dispose()
    {
        server.Stop();
    }

    [Fact]
    public async Task ProjectInfoIsFilledByName()
    {
        Assert.True(await Initializing.LoadProjectInfo());
        Assert.Equal("CHEAT CHECKER", ProjectInfo.CheckerName);
        Assert.Equal(120, ProjectInfo.logowidth);
        Assert.True(ProjectInfo.is_show_banner1);
    }

    [Fact]
    public void SteamProfileOfAKnownAccountOnly()
    {
        SteamProfile_Json profile = Initializing.GetSteamProfile("76561198000000002");
        Assert.Equal("Player Two", profile.personaname);
        Assert.True(profile.vacBanned);
        Assert.Null(Initializing.GetSteamProfile("76561198000000009"));
    }
}
