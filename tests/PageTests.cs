/*
 * These tests drive the running site through a Browser: they sign in on Login.aspx, then post back
 * on Default.aspx. They check the list options, which grid renders and the document numbers in
 * that grid, against rows seeded by the SiteTest helpers. All tests use one database whose tables
 * SiteTest empties before and after each test, so parallel runs are turned off to keep tests from
 * deleting each other's rows.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The page's jobs, each through the page as it runs: sign in, then change its lists.
public class PageTests : SiteTest
{
    [Fact]
    public void SignedInPageListsRekvOrganisationsAndTheFixedLists()
    {
        // The organisations are inserted in reverse, so the expected order Альфа, Бета cannot come
        // from insertion order.
        Organisation(2, "Бета");
        Organisation(1, "Альфа");
        var page = new Browser().SignIn("ivanov");
        Assert.Equal(new[] { "Альфа", "Бета" }, page.Options("DropDownList2"));
        Assert.Equal(new[] { "Входящие", "Исходящие", "Внутренние" }, page.Options("DropDownList1"));
        Assert.Equal(new[] { "Все", "Не исполненные", "На контроле", "Исполненные" }, page.Options("DropDownList3"));
    }

    [Fact]
    public void ChoosingAnOrganisationShowsItsRowsOnly()
    {
        Organisation(1, "Альфа");
        Organisation(2, "Бета");
        User("petrov", viv: false);
        Document("vx", 1, org: 1);
        Document("vx", 2, org: 2);
        Document("vx", 3, org: 2);
        // Choose posts back with DropDownList2 as the event target, and the expected 3, 2 shows
        // that the grid lists numbers in descending order.
        var page = new Browser().SignIn("petrov").Choose("DropDownList2", "Бета");
        Assert.Equal(new[] { 3, 2 }, page.Numbers("GridView1"));
        // The same Browser posts again from the page it last received, so the second choice
        // replaces the first rather than adding to it.
        page.Choose("DropDownList2", "Альфа");
        Assert.Equal(new[] { 1 }, page.Numbers("GridView1"));
    }

    [Fact]
    public void ChoosingADocumentKindShowsItsOwnGrid()
    {
        Organisation(1, "Альфа");
        User("petrov", viv: false);
        Document("vx", 1, org: 1);
        Document("ish", 2, org: 1);
        Document("vnu", 3, org: 1);
        var page = new Browser().SignIn("petrov");
        page.Choose("DropDownList1", "Исходящие");
        // Grids reports only the tables that were rendered, so each kind must leave exactly one
        // grid on the page.
        Assert.Equal(new[] { "GridView2" }, page.Grids());
        Assert.Equal(new[] { 2 }, page.Numbers("GridView2"));
        page.Choose("DropDownList1", "Внутренние");
        Assert.Equal(new[] { "GridView3" }, page.Grids());
        Assert.Equal(new[] { 3 }, page.Numbers("GridView3"));
        page.Choose("DropDownList1", "Входящие");
        Assert.Equal(new[] { "GridView1" }, page.Grids());
        Assert.Equal(new[] { 1 }, page.Numbers("GridView1"));
    }

    [Fact]
    public void ChoosingAStatusRefiltersTheList()
    {
        Organisation(1, "Альфа");
        User("petrov", viv: false);
        Document("vx", 1, org: 1);
        Document("vx", 2, org: 1, done: "01.02.2024");
        // Only row 2 has a completion date, so it is the only row that counts as done.
        var page = new Browser().SignIn("petrov").Choose("DropDownList3", "Исполненные");
        Assert.Equal(new[] { 2 }, page.Numbers("GridView1"));
    }

    // viv = false sees every row of the organisation; viv = true only rows whose pop1..pop5 name
    // the user or the user's unit; a name that login9 lacks only rows that name it.
    [Theory]
    [InlineData("petrov", new[] { 5, 4, 3, 2, 1 })]
    [InlineData("ivanov", new[] { 2, 1 })]
    [InlineData("nobody", new[] { 4 })]
    public void RightsLimitTheRowsToTheUserAndTheUnit(string user, int[] expected)
    {
        Organisation(1, "Альфа");
        Organisation(2, "Бета");
        User("petrov", viv: false);
        User("ivanov", viv: true);
        Document("vx", 1, org: 2, pop1: "ivanov");
        Document("vx", 2, org: 2, pop5: "Отдел");
        Document("vx", 3, org: 2, pop1: "petrov");
        Document("vx", 4, org: 2, pop5: "nobody");
        Document("vx", 5, org: 2);
        // Row 6 names ivanov in pop1 but belongs to organisation 1, so choosing Бета must drop it
        // even for the restricted user.
        Document("vx", 6, org: 1, pop1: "ivanov");
        // The user "nobody" has no login9 row, so the expected row 4 comes only from pop5 holding
        // that name.
        var page = new Browser().SignIn(user).Choose("DropDownList2", "Бета");
        Assert.Equal(expected, page.Numbers("GridView1"));
    }

    // Each status for both kinds of user: not done is an empty dsnk0 (vx) or datisp0 (ish, vnu),
    // under control is ktr or kon, done is a non-empty completion date.
    [Theory]
    [InlineData("Входящие", "vx", "GridView1")]
    [InlineData("Исходящие", "ish", "GridView2")]
    [InlineData("Внутренние", "vnu", "GridView3")]
    public void StatusesFilterEachKindForBothKindsOfUser(string kind, string table, string grid)
    {
        Organisation(1, "Альфа");
        User("petrov", viv: false);
        User("ivanov", viv: true);
        Document(table, 1, org: 1, pop1: "ivanov");
        Document(table, 2, org: 1, pop1: "ivanov", done: "01.02.2024");
        Document(table, 3, org: 1, pop1: "ivanov", control: true);
        Document(table, 4, org: 1, control: true);
        // Row 4 has no pop1, so only petrov sees it. Row 3 is both not done and under control, so
        // it appears under both statuses.
        var expected = new Dictionary<string, (int[] all, int[] restricted)>
        {
            ["Не исполненные"] = (new[] { 4, 3, 1 }, new[] { 3, 1 }),
            ["На контроле"] = (new[] { 4, 3 }, new[] { 3 }),
            ["Исполненные"] = (new[] { 2 }, new[] { 2 }),
            ["Все"] = (new[] { 4, 3, 2, 1 }, new[] { 3, 2, 1 }),
        };
        foreach (var user in new[] { "petrov", "ivanov" })
        {
            var page = new Browser().SignIn(user);
            // The kind list starts on Входящие, so the incoming case needs no postback before the
            // status choices.
            if (kind != "Входящие")
                page.Choose("DropDownList1", kind);
            foreach (var status in expected)
            {
                // The statuses are chosen one after another on the same page, and each postback
                // carries the current kind and organisation values.
                page.Choose("DropDownList3", status.Key);
                Assert.Equal(user == "petrov" ? status.Value.all : status.Value.restricted, page.Numbers(grid));
            }
        }
    }

    // nmm is nmestonah as a number when it holds a digit, else 0; an empty date shows as 01.01.1900.
    [Fact]
    public void ComputedColumnsTurnPlaceAndDatesIntoValues()
    {
        Organisation(1, "Альфа");
        User("petrov", viv: false);
        Document("vx", 1, org: 1, nmestonah: "125", datt0: "05.03.2024");
        Document("vx", 2, org: 1, nmestonah: "нет");
        // Rows come back in grid order, so row 2 (nmestonah "нет") comes before row 1 ("125").
        var rows = new Browser().SignIn("petrov").Choose("DropDownList3", "Не исполненные").Rows("GridView1");
        Assert.Equal(new[] { "0", "125" }, rows.Select(r => r["nmm"]));
        // Row 2 has an empty datt0, so its date part falls back to 01.01.1900.
        Assert.Equal(new[] { "01.01.1900", "05.03.2024" }, rows.Select(r => r["datt"].Split(' ')[0]));
        // Neither document sets a value for dkk, so every row shows the empty-date default.
        Assert.All(rows, r => Assert.StartsWith("01.01.1900", r["dkk"]));
    }
}
