/*
 * Checks the server lists that ServersRu and ServersEu return for given games: their counts,
 * names, addresses and ports. It also checks that unknown or unlisted games give empty lists, and
 * that every game in the window's ServerlistBox has servers in at least one of the two lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using pelvaNor;
using Xunit;

public class ServersTests
{
    [Fact]
    public void RussianListHoldsTheGamesServersAndPorts()
    {
        var list = ServersRu.ServerListGet("Blade&Soul");

        Assert.Equal(8, list.Count);
        Assert.Equal(new Dictionary<int, string> { { 6600, "5.63.134.26" } }, list["Сервер авторизации"]);
        Assert.Equal("5.63.134.30", list["Сервер лобби"][10900]);
    }

    [Fact]
    public void EuropeanListHoldsTheGamesServersAndPorts()
    {
        var list = ServersEu.ServerListGet("Lineage 2");

        // The keys are compared as a sequence, so their order is asserted as well.
        Assert.Equal(new[] { "Auth server", "Core" }, list.Keys);
        Assert.Equal(new[] { 7777, 17453 }, list["Core"].Keys);
    }

    [Fact]
    public void UnknownGameGivesAnEmptyList()
    {
        Assert.Empty(ServersRu.ServerListGet("Unknown"));
        // Crowfall has no European servers, so the address box stays empty there.
        Assert.Empty(ServersEu.ServerListGet("Crowfall"));
    }

    [Fact]
    public void LaterCallReplacesTheEarlierGame()
    {
        // The Kritika result is discarded. The assertion below shows that the second call's list
        // holds only R2 Online servers, not a mix of both games.
        ServersRu.ServerListGet("Kritika");
        var list = ServersRu.ServerListGet("R2 Online");

        Assert.Equal(new[] { "Сервер авторизации", "Хронос", "Югенес" }, list.Keys);

        ServersEu.ServerListGet("Ragnarok Online");
        Assert.Equal(2, ServersEu.ServerListGet("RF Online").Count);
    }

    [Fact]
    public void EveryGameOfTheWindowHasServers()
    {
        var window = XDocument.Load(Path.Combine(Repo.Src, "MainWindow.xaml"));
        // Takes the Content attribute of each item of the element named ServerlistBox in
        // MainWindow.xaml. These are the game names passed to ServerListGet.
        var games = window.Descendants()
            .Where(element => (string)element.Attribute(XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml")) == "ServerlistBox")
            .Elements().Select(item => (string)item.Attribute("Content")).ToList();

        Assert.Equal(12, games.Count);
        foreach (var game in games)
        {
            // The game name is the failure message, so a failing run shows which game lacks
            // servers.
            Assert.True(ServersRu.ServerListGet(game).Count + ServersEu.ServerListGet(game).Count > 0, game);
        }
    }
}
