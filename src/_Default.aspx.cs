/*
 * Handles a change of the DropDownList3 filter by reading the current user's record and the
 * selected organisation, then giving three SqlDataSource controls new queries and rebinding their
 * grids. One Npgsql connection runs three lookups in order. The first reads login9 by the session
 * user name and gives parent and viv. The second reads login9 again by that parent and gives a
 * text, and the third reads rekv by the DropDownList2 value and gives nn. Results go into session
 * keys. The filter value and viv then pick one of eight query sets over vx, ish and vnu, and
 * SqlDataSource_Selecting edits a command's text when a select passes through it.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Npgsql;

public partial class _Default : System.Web.UI.Page
{
    /// <summary>
    /// Three lookups share one connection and fill session values, and together they decide viv.
    /// The filter value and viv then choose the SQL for SqlDataSource1 to SqlDataSource3, and
    /// GridView1 to GridView3 are rebound. Only viv, among the lookup results, affects which SQL is
    /// chosen here; the others are only stored in the session.
    /// </summary>
    protected void DropDownList3_SelectedIndexChanged(object sender, EventArgs e)
    {
        // unitKey keeps this placeholder when the user is not found. The second lookup then runs
        // with it.
        string unitKey = "не задан";
        bool viv = true;
        // baas is reset to decimal 1 on every change, so a failed rekv lookup leaves 1 rather than
        // a previous organisation's value. The m suffix makes it a decimal, the same type
        // GetDecimal stores below.
        Session["baas"] = 1m;
        // serr is emptied at the start of each change, and nothing later in this handler sets it.
        Session["serr"] = "";
        // The using block disposes the connection even when a query throws.
        // GetConnectionStringByName returns null for an unknown name, and its result is passed in
        // without a check.
        using (var connection = new NpgsqlConnection(GetConnectionStringByName("DefaultConnection")))
        {
            // * ПОЛУЧИТЬ KEY ПО ИМЕНИ ПОЛЬЗОВАТЕЛЯ
            NpgsqlCommand command = new NpgsqlCommand("SELECT parent, viv FROM login9 where text = @usver;", connection);
            // Convert.ToString turns a missing usverr session value into an empty string, so the
            // query then looks for text = '' instead of failing on null.
            command.Parameters.AddWithValue("@usver", Convert.ToString(Session["usverr"]));
            // The connection is opened once here and carries all three lookups, which must run one
            // after another on it.
            connection.Open();
            // Columns are read by ordinal, so the SELECT list order must stay parent, viv to match
            // GetString(0) and GetBoolean(1).
            NpgsqlDataReader dr = command.ExecuteReader();
            if (dr.HasRows)
            {
                // Every matching row overwrites the previous values, so with duplicate login9
                // entries for one name the last row returned wins. With no ORDER BY, that row is
                // whichever the database returns last. For example, rows (A, true) then (B, false)
                // leave unitKey as B and viv as false.
                while (dr.Read())
                {

                    // Console output goes to the hosting process's console, not into the page's
                    // response.
                    Console.WriteLine(dr.GetString(0) + "\t" + dr.GetBoolean(1));
                    // aab gets the same parent text that becomes unitKey. A NULL parent or viv
                    // makes GetString or GetBoolean throw, which ends the handler before any
                    // SelectCommand is changed.
                    Session["aab"] = dr.GetString(0);
                    unitKey = dr.GetString(0);
                    viv=dr.GetBoolean(1);
                    // vivas mirrors viv in the session for later requests. Unlike viv, it gets no
                    // default here, so a user without a login9 row leaves its earlier value in
                    // place.
                    Session["vivas"] = dr.GetBoolean(1);
                }
            }
            else
            {
                // On this branch aab and vivas keep whatever earlier requests stored in the
                // session, while viv stays true.
                Console.WriteLine("No rows found.");
            }
            // Npgsql allows one open reader per connection, so each reader is closed before the
            // next ExecuteReader on the same connection. Dropping a Close would make the next
            // query fail.
            dr.Close();
            //*  ПОЛУЧИТЬ ПОЛЕ КОГО
            command = new NpgsqlCommand("SELECT text, parent FROM login9 where key = @key and parent = '0_' ;", connection);
            // This depends on unitKey from the first query, so the two lookups cannot be swapped.
            command.Parameters.AddWithValue("@key", unitKey);
            // This matches only a row whose key equals the user's parent and whose own parent is
            // '0_'. With the placeholder unitKey it finds a row only if one really has that key.
            dr = command.ExecuteReader();
            if (dr.HasRows)
            {
                while (dr.Read())
                {

                    Console.WriteLine(dr.GetString(0) + "\t" + dr.GetString(1));
                    // aad takes the text of the matched row. When several rows match, the last one
                    // read stays.
                    Session["aad"] = dr.GetString(0);
                }
            }
            else
            {
                // aad is not cleared, so when nothing matches it keeps the value from a previous
                // selection.
                Console.WriteLine("No rows found.");
            }
            dr.Close();
            // ПОЛУЧИТЬ БАС ПО ПОЛЮ ОРГ
            command = new NpgsqlCommand("SELECT nn FROM rekv where naim=@naim;", connection);
            // A list control with no selected item reports an empty string, so naim is then
            // compared with ''. The ?? only covers a null.
            command.Parameters.AddWithValue("@naim", DropDownList2.SelectedValue ?? "");
            dr = command.ExecuteReader();
            if (dr.HasRows)
            {
                while (dr.Read())
                {

                    // nn must come back as a numeric value for GetDecimal. With several rekv rows
                    // of the same naim, the last one decides baas; for example, nn 5 then 7 leaves
                    // baas at 7.
                    Console.WriteLine(dr.GetDecimal(0));
                    Session["baas"] = dr.GetDecimal(0);
                }
            }
            else
            {
                // No matching rekv row leaves baas at the 1m set at the start of the handler.
                Console.WriteLine("No rows found.");
            }
            dr.Close();

            // Closing here releases the connection before the SQL texts are chosen. The Dispose at
            // the end of the using block then runs on an already closed connection.
            connection.Close();
            // The four checks are separate ifs, but each compares with a different literal, so at
            // most one runs. String == is ordinal and exact, so the list's values must match these
            // literals character for character. A value that matches none leaves all three
            // SelectCommand values as they were, and the grids are still rebound below.
            if (DropDownList3.SelectedValue == "Все")
            {
                // viv false shows every row of the organisation. Any other value restricts the
                // rows to the user's pop1 to pop5 slots. viv starts as true, so a user with no
                // row in login9 gets the restricted lists.
                if (viv == false)
                {
                    // The three SQL texts in each branch differ only in the table, the status
                    // column and the sort column. vx uses dsnk0, ktr and nom, while ish and vnu
                    // use datisp0, kon and nomis, so a change to one branch has to be copied into
                    // all eight with those names kept apart. Each text turns an empty datt0, dkk0
                    // or dsk0 into 01.01.1900 before to_date, so to_date never receives an empty
                    // string. nmm is to_number(nmestonah) only when the text holds at least one
                    // digit, otherwise 0. For example, '125' gives 125 and 'нет' gives 0. The
                    // '9999999999' pattern allows at most ten digits.
                    // The digit test's stray ">0)" is removed in SqlDataSource_Selecting.
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE org= @bassa ORDER BY nom DESC";
                    // SqlDataSource2 reads ish and SqlDataSource3 reads vnu. Both expose dsk,
                    // built from dsk0, where SqlDataSource1 exposes dkk from dkk0, so the first
                    // result set has a dkk column and the other two have dsk.
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE org= @bassa ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE org= @bassa ORDER BY nomis DESC";
                }
                else
                {
                    // @uusa and @adda are each compared with all five pop slots, and a row is kept
                    // when any one of the ten comparisons holds. For example, pop4 equal to the
                    // @adda value is enough. A NULL slot just fails its own comparison without
                    // excluding the row.
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                }
            }
            // This filter keeps rows whose status text is empty: dsnk0 for vx and datisp0 for ish
            // and vnu.
            if (DropDownList3.SelectedValue == "Не исполненные")
            {
                if (viv == false)
                {
                    // A NULL dsnk0 or datisp0 is neither equal to nor different from '', so such a
                    // row appears under neither this filter nor the one below that tests <>''. It
                    // still appears under "Все", whose query has no status test.
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0='' and org= @bassa ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0='' and org= @bassa ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0='' and org= @bassa ORDER BY nomis DESC";
                }
                else
                {
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0='' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0='' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0='' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                }
            }
            // This filter keeps rows whose flag is TRUE: ktr for vx and kon for ish and vnu. Rows
            // where the flag is false or NULL are dropped.
            if (DropDownList3.SelectedValue == "На контроле")
            {
                if (viv == false)
                {
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE ktr=TRUE and org= @bassa ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE kon=TRUE and org= @bassa ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE kon=TRUE and org= @bassa ORDER BY nomis DESC";
                }
                else
                {
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE ktr=TRUE and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE kon=TRUE and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE kon=TRUE and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                }
            }
            // <>'' is the exact opposite of the ='' test used for "Не исполненные" for non-NULL
            // text, so each row with non-NULL status text falls under exactly one of those two
            // filters.
            if (DropDownList3.SelectedValue == "Исполненные")
            {
                if (viv == false)
                {
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0<>'' and org= @bassa ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0<>'' and org= @bassa ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0<>'' and org= @bassa ORDER BY nomis DESC";
                }
                else
                {
                    SqlDataSource1.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dkk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dkk0, 'DD.MM.YYYY') END) AS dkk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vx WHERE dsnk0<>'' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nom DESC";
                    SqlDataSource2.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM ish WHERE datisp0<>'' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                    SqlDataSource3.SelectCommand = "SELECT *, (CASE WHEN  datt0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(datt0, 'DD.MM.YYYY') END) AS datt, (CASE WHEN  dsk0='' THEN to_date('01.01.1900', 'DD.MM.YYYY') ELSE to_date(dsk0, 'DD.MM.YYYY') END) AS dsk, (CASE WHEN  ( position('1' in nmestonah )>0 or position('2' in nmestonah )>0 or position('3' in nmestonah )>0 or position('4' in nmestonah )>0 or position('5' in nmestonah )>0 or position('6' in nmestonah )>0 or position('7' in nmestonah )>0 or position('8' in nmestonah )>0 or position('9' in nmestonah )>0 or position('0' in nmestonah )>0 )>0) THEN to_number(nmestonah, '9999999999') ELSE to_number('0', '9999999999') END) AS nmm FROM vnu WHERE datisp0<>'' and org= @bassa and (pop1= @uusa or pop2= @uusa or pop3= @uusa or pop4= @uusa or pop5= @uusa or pop1= @adda or pop2= @adda or pop3= @adda or pop4= @adda or pop5= @adda) ORDER BY nomis DESC";
                }
            }
        }
        // Binding comes after all three commands are set, so each grid shows the query just
        // chosen. Binding first would show the previous filter's rows. Each select runs through
        // its data source, not through the connection above, which is already closed by this
        // point.
        GridView1.DataBind();
        GridView2.DataBind();
        GridView3.DataBind();
        // The filter is stored only after all three binds return. If a bind throws, the session
        // keeps the previous filter while the data sources already hold the new commands.
        Session["filter"] = DropDownList3.SelectedValue;
    }
    /// <summary>
    /// Returns the connection string stored under the given name in the configuration's
    /// connectionStrings section. A name with no entry gives null instead of an exception.
    /// </summary>
    private static string GetConnectionStringByName(string name)
    {
        // Assume failure.
        string returnValue = null;

        // Look for the name in the connectionStrings section.
        ConnectionStringSettings settings =
            ConfigurationManager.ConnectionStrings[name];

        // If found, return the connection string.
        if (settings != null)
            returnValue = settings.ConnectionString;

        return returnValue;
    }
    /// <summary>
    /// Runs before each of SqlDataSource1-3 selects. The nmm expression of every list query closes
    /// the digit test with ")>0)", one ")" more than it opens, which PostgreSQL refuses; this drops
    /// the stray ">0)" so nmm is nmestonah as a number when it holds a digit, else 0.
    /// </summary>
    protected void SqlDataSource_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
    {
        // String.Replace is case-sensitive and replaces every occurrence. Each list query contains
        // this pattern once, in its nmm expression, so exactly one spot changes. A command without
        // the pattern passes through unchanged.
        e.Command.CommandText = e.Command.CommandText.Replace(")>0) THEN", ") THEN");
    }
}
