/*
 * The base class binds a free loopback port, points Initializing.ServerUrl at it, starts
 * StubServer over the data folder, and stops the server in Dispose. The "server" collection keeps
 * these test classes from running in parallel, since ServerUrl is static and shared. ServerTests
 * then checks project info, Steam profiles and bans.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Core;
using Core.Classes;
using Xunit;

/// <summary>
/// Starts the stand-in server on a free port of this machine and points Core.Initializing at it.
/// </summary>
[Collection("server")]
public abstract class StandInServerTests : IDisposable
{
    protected readonly HttpListener server;

    protected StandInServerTests()
    {
        // Port 0 lets the system choose a free port. The probe is stopped before the server starts
        // so that HttpListener can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // HttpListener prefixes must end with a slash.
        Initializing.ServerUrl = $"http://127.0.0.1:{port}/";
        server = StubServer.Start(Initializing.ServerUrl, Path.Combine(AppContext.BaseDirectory, "data"));
    }

    public virtual void Dispose()
    {
        server.Stop();
    }
}

/// <summary>
/// Core.Initializing against the stand-in server.
/// </summary>
public class ServerTests : StandInServerTests
{
    [Fact]
    public async Task ProjectInfoIsFilledByName()
    {
        // The ProjectInfo fields are filled from data/project.json.
        Assert.True(await Initializing.LoadProjectInfo());
        Assert.Equal("CHEAT CHECKER", ProjectInfo.CheckerName);
        Assert.Equal(120, ProjectInfo.logowidth);
        Assert.True(ProjectInfo.is_show_banner1);
    }

    [Fact]
    public void SteamProfileOfAKnownAccountOnlyAndItsProjectBan()
    {
        SteamProfile_Json profile = Initializing.GetSteamProfile("76561198000000002");
        Assert.Equal("Player Two", profile.personaname);
        Assert.True(profile.vacBanned);
        // For an unknown SteamID the server answers 404, which gives null.
        Assert.Null(Initializing.GetSteamProfile("76561198000000009"));
        // The bans data holds a ban for the second account but not for the first.
        Assert.True(Initializing.IsBannedOnProject("76561198000000002"));
        Assert.False(Initializing.IsBannedOnProject("76561198000000001"));
    }
}
