using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Npgsql;
using Xunit;

// A browser's view of the running site: one session, the last page it got, and postbacks
// carrying that page's hidden fields and its lists' current values.
public class Browser
{
    static readonly Uri Site = new Uri(Environment.GetEnvironmentVariable("DOCREG_URL") ?? "http://127.0.0.1:8081/");
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = Site };
    public string Html { get; private set; }

    public Browser SignIn(string user)
    {
        Send(new HttpRequestMessage(HttpMethod.Get, "Login.aspx"));
        var form = Hidden();
        form["TextBox1"] = user;
        form["Button1"] = "Войти";
        return Post("Login.aspx", form);
    }

    // Changes a list the way its onchange does: __doPostBack with the list as the event target.
    public Browser Choose(string list, string value)
    {
        Assert.Contains(value, Options(list));
        var form = Hidden();
        foreach (var name in new[] { "DropDownList1", "DropDownList2", "DropDownList3" })
            form[name] = Selected(name);
        form[list] = value;
        form["__EVENTTARGET"] = list;
        form["__EVENTARGUMENT"] = "";
        return Post("Default.aspx", form);
    }

    public List<string> Options(string list) =>
        Regex.Matches(Select(list), "<option[^>]*value=\"([^\"]*)\"").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();

    public string Selected(string list)
    {
        var m = Regex.Match(Select(list), "<option selected=\"selected\" value=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : Options(list).FirstOrDefault();
    }

    // The grids that the page rendered; a hidden grid, or one with no rows, renders nothing.
    public List<string> Grids() =>
        Regex.Matches(Html, "<table[^>]*id=\"(GridView\\d)\"").Select(m => m.Groups[1].Value).ToList();

    // A grid's rows, each a map from column header to the cell's text.
    public List<Dictionary<string, string>> Rows(string grid)
    {
        var table = Regex.Match(Html, "<table[^>]*id=\"" + grid + "\".*?</table>", RegexOptions.Singleline);
        if (!table.Success)
            return new List<Dictionary<string, string>>();
        var rows = Regex.Matches(table.Value, "<tr.*?</tr>", RegexOptions.Singleline).Select(r => r.Value).ToList();
        string[] Cells(string row, string tag) => Regex.Matches(row, "<" + tag + "[^>]*>(.*?)</" + tag + ">", RegexOptions.Singleline)
            .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]+>", "")).Trim()).ToArray();
        var header = Cells(rows[0], "th");
        return rows.Skip(1).Select(r => Cells(r, "td").Select((cell, i) => (header[i], cell)).ToDictionary(p => p.Item1, p => p.Item2)).ToList();
    }

    // The document numbers (nom for vx, nomis for ish and vnu) that a grid shows, in its order.
    public List<int> Numbers(string grid) =>
        Rows(grid).Select(r => int.Parse(r.ContainsKey("nom") ? r["nom"] : r["nomis"])).ToList();

    string Select(string list)
    {
        var m = Regex.Match(Html, "<select name=\"" + list + "\".*?</select>", RegexOptions.Singleline);
        Assert.True(m.Success, list + " is not on the page");
        return m.Value;
    }

    Dictionary<string, string> Hidden() =>
        Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));

    Browser Post(string page, Dictionary<string, string> form) =>
        Send(new HttpRequestMessage(HttpMethod.Post, page) { Content = new FormUrlEncodedContent(form) });

    Browser Send(HttpRequestMessage request)
    {
        var response = client.Send(request);
        Html = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.IsSuccessStatusCode, (int)response.StatusCode + ": " + Regex.Match(Html, "<title>(.*?)</title>", RegexOptions.Singleline).Groups[1].Value.Trim());
        return this;
    }
}

// The tests' own database: every test starts and ends with the five tables empty.
public abstract class SiteTest : IDisposable
{
    static readonly string Connection = Environment.GetEnvironmentVariable("DOCREG_DB")
        ?? "Host=127.0.0.1;Database=docreg_test;Username=docreg;Password=docreg";

    const string Clear = "DELETE FROM login9; DELETE FROM rekv; DELETE FROM vx; DELETE FROM ish; DELETE FROM vnu;";

    protected SiteTest() => Sql(Clear);

    public void Dispose() => Sql(Clear);

    // Runs SQL whose values are given as @p0, @p1, ... in order.
    protected static void Sql(string sql, params object[] values)
    {
        using var connection = new NpgsqlConnection(Connection);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        for (int i = 0; i < values.Length; i++)
            command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
        command.ExecuteNonQuery();
    }

    protected static void Organisation(int nn, string naim) => Sql("INSERT INTO rekv (nn, naim) VALUES (@p0, @p1)", nn, naim);

    // A unit (parent '0_') and a user in it.
    protected static void User(string name, bool viv, string unit = "Отдел")
    {
        Sql("INSERT INTO login9 (key, text, parent, viv) SELECT @p0, @p0, '0_', false WHERE NOT EXISTS (SELECT 1 FROM login9 WHERE key = @p0)", unit);
        Sql("INSERT INTO login9 (key, text, parent, viv) VALUES (@p0, @p0, @p1, @p2)", name, unit, viv);
    }

    // A document of table vx, ish or vnu; done is its completion date (dsnk0 or datisp0),
    // control its ktr or kon flag.
    protected static void Document(string table, int number, int org, string pop1 = null, string done = "", bool control = false,
        string nmestonah = "", string datt0 = "", string pop5 = null)
    {
        bool vx = table == "vx";
        Sql("INSERT INTO " + table + " (" + (vx ? "nom" : "nomis") + ", org, datt0, nmestonah, " + (vx ? "dsnk0, ktr" : "datisp0, kon")
            + ", pop1, pop5) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", number, (decimal)org, datt0, nmestonah, done, control, pop1, pop5);
    }
}
