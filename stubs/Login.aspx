<%@ Page Language="C#" %>
<%-- Sign-in stand-in, not the larger program's sign-in: it stores the typed user name in
     Session["usverr"], where the page's handlers look the user up in login9, and opens
     Default.aspx. No password and no checks of its own. Copied into the web root at start. --%>
<script runat="server">
    protected void Button1_Click(object sender, EventArgs e)
    {
        Session["usverr"] = TextBox1.Text;
        Response.Redirect("Default.aspx");
    }
</script>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>Вход</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="TextBox1" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="Войти" OnClick="Button1_Click" />
    </form>
</body>
</html>
