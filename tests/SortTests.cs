/*
 * Tests the category pages and the single pages by building their page objects directly, without
 * the ASP.NET page lifecycle, and calling their handlers through reflection, then checking rows in
 * the database and files under the web root. Page<T> gives a page a request context and fresh
 * controls and reads its IDs, SaveSort and SaveOne fill a page's boxes and run its save handler,
 * and Info reads the message the page leaves in info_Content. Root runs the list page once and
 * returns the category whose ParentID is -1.
 */
using System;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    /// <summary>Categories (xn/sort/sort_*.aspx) and single pages (one_*.aspx) through their page code.</summary>
    public class SortTests
    {
        /// <summary>
        /// Reaches the protected and private members of the pages.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>A page object for a request, its control fields given fresh controls and its ids read.</summary>
        static T Page<T>(string page, string query) where T : Page, new()
        {
            var context = Site.Request("xn/sort/" + page, query);
            var p = new T { AppRelativeVirtualPath = "~/xn/sort/" + page };
            // Puts the context, request and response into each field declared on Page whose type
            // is exactly one of theirs, so the page's Request and Response work without the
            // lifecycle.
            foreach (FieldInfo f in typeof(Page).GetFields(Any))
                foreach (object v in new object[] { context, context.Request, context.Response })
                    if (f.FieldType == v.GetType()) f.SetValue(p, v);
            // Each WebControl or Literal field gets a new control of its declared type, in place
            // of what the markup would make; other fields stay null.
            foreach (FieldInfo f in typeof(T).GetFields(Any))
                if (typeof(WebControl).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(Literal))
                    f.SetValue(p, Activator.CreateInstance(f.FieldType));
            // Pages with a GetID method read their IDs from the query string here.
            if (typeof(T).GetMethod("GetID", Any) != null) Call(p, "GetID");
            return p;
        }

        static object Call(object o, string method, params object[] args) { return o.GetType().GetMethod(method, Any).Invoke(o, args); }
        static string Info(object o) { return (string)o.GetType().GetField("info_Content", Any).GetValue(o); }
        static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, Any).GetValue(o); }
        /// <summary>
        /// The list holds only the value added, which is then selected.
        /// </summary>
        static void Pick(ListControl list, string value) { list.Items.Add(value); list.SelectedValue = value; }
        /// <summary>
        /// Reads one column of the row with that caption; col may be an expression such as
        /// count(*), which gives "0" when no such row exists.
        /// </summary>
        static string Sort(string caption, string col) { return Site.Sql("select " + col + " from xn_Sort where Caption='" + caption + "'"); }

        /// <summary>Saves sort_edit.aspx?id=..[&amp;edit=1] with a caption, folder and parent; returns its message.</summary>
        static string SaveSort(string query, string caption, string folder, string parentId)
        {
            var p = Page<sort_edit>("sort_edit.aspx", query);
            Field<TextBox>(p, "txt_Caption").Text = caption;
            Field<TextBox>(p, "txt_Folder").Text = folder;
            Pick(Field<DropDownList>(p, "ddl_ParentID"), parentId);
            Pick(Field<ListBox>(p, "lb_SortTemplet"), "~/xn_m/talnevia/sort.html");
            Pick(Field<ListBox>(p, "lb_ReadTemplet"), "~/xn_m/talnevia/read.html");
            Call(p, "but_Save_Click", null, EventArgs.Empty);
            return Info(p);
        }

        static string Root()
        {
            // The list page's init runs before the root row is read.
            Call(Page<xn_sort_list>("sort_list.aspx", ""), "init");
            return Site.Sql("select id from xn_Sort where ParentID=-1");
        }

        [Fact]
        public void CategoryTreeAddEditDeleteKeepsChildCount()
        {
            Site.Run(() =>
            {
                string root = Root(), rootChildren = Site.Sql("select ChildCount from xn_Sort where id=" + root);
                SaveSort("id=" + root, "树甲", "tree_a", root);
                string a = Sort("树甲", "id");
                SaveSort("id=" + root, "树乙", "tree_b", root);
                string b = Sort("树乙", "id");
                SaveSort("id=" + a, "树丙", "", a);
                // Two children were added to the root, so its ChildCount rises by 2; 树丙 is a child
                // of 树甲.
                Assert.Equal(int.Parse(rootChildren) + 2, int.Parse(Site.Sql("select ChildCount from xn_Sort where id=" + root)));
                Assert.Equal("1", Sort("树甲", "ChildCount"));
                // 树丙, saved with an empty folder, is stored at depth 2 with the folder "~/sb".
                Assert.Equal("2|~/sb", Sort("树丙", "Depth || '|' || Folder"));

                // A name with a quote stays whole in the list's delete prompt.
                SaveSort("id=" + root, "树'丁", "tree_d", root);
                var list = Page<xn_sort_list>("sort_list.aspx", "id=" + root);
                Call(list, "init");
                Assert.Contains("删除栏目[树\\u0027丁]么", Field<Literal>(list, "Lit_SortList").Text);

                // Edit: move 树丙 under 树乙.
                string c = Sort("树丙", "id");
                // The edit=1 query edits row c; moving it updates both parents: 树甲 goes from 1
                // child to 0 and 树乙 from 0 to 1.
                SaveSort("id=" + c + "&edit=1", "树丙", "tree_c", b);
                Assert.Equal("0|1|" + b, Sort("树甲", "ChildCount") + "|" + Sort("树乙", "ChildCount") + "|" + Sort("树丙", "ParentID"));

                // A category with children is not deleted; a leaf goes with its articles.
                Site.Sql("insert into xn_Article (Title, SortID) values ('树文', " + c + ")");
                // 树乙 still has 树丙 under it, so the delete leaves its row in place.
                Call(Page<xn_sort_list>("sort_list.aspx", "id=" + root + "&del=" + b), "init");
                Assert.Equal(b, Sort("树乙", "id"));
                // 树丙 is a leaf: its row and its article are deleted, and 树乙's ChildCount returns
                // to 0.
                Call(Page<xn_sort_list>("sort_list.aspx", "id=" + b + "&del=" + c), "init");
                Assert.Equal("0|0|0", Sort("树乙", "ChildCount") + "|" + Site.Sql("select count(*) from xn_Sort where id=" + c)
                    + "|" + Site.Sql("select count(*) from xn_Article where SortID=" + c));
            });
        }

        [Fact]
        public void SortEditRefusesAUsedFolderAndASubcategoryAsParent()
        {
            Site.Run(() =>
            {
                string root = Root();
                SaveSort("id=" + root, "夹一", "twice", root);
                string one = Sort("夹一", "id");
                // "~/twice" is refused like "twice", and so is the same folder for a child of 夹一;
                // no row is stored for either.
                Assert.Equal("路径已经存在！", SaveSort("id=" + root, "夹二", "~/twice", root));
                Assert.Equal("路径已经存在！", SaveSort("id=" + one, "夹三", "twice", one));
                Assert.Equal("0|0", Sort("夹二", "count(*)") + "|" + Sort("夹三", "count(*)"));

                SaveSort("id=" + one, "夹四", "twice4", one);
                // Making a category's own child its parent is refused with a message naming the
                // category.
                Assert.Equal("[夹一] 不可以设定父栏目为自身下级子栏目！", SaveSort("id=" + one + "&edit=1", "夹一", "twice", Sort("夹四", "id")));
                // A null message means saved; keeping its own folder "twice" is not a conflict.
                Assert.Null(SaveSort("id=" + one + "&edit=1", "夹一改", "twice", root));
            });
        }

        [Fact]
        public void UniteMovesTheArticlesOfLeafAIntoLeafBAndDeletesA()
        {
            Site.Run(() =>
            {
                string root = Root();
                SaveSort("id=" + root, "并甲", "unite_a", root);
                SaveSort("id=" + root, "并乙", "unite_b", root);
                string a = Sort("并甲", "id"), b = Sort("并乙", "id"), count = Site.Sql("select ChildCount from xn_Sort where id=" + root);
                Site.Sql("insert into xn_Article (Title, SortID) values ('并文一', " + a + "), ('并文二', " + a + ")");
                var p = Page<xn_sort_sort_unite>("sort_unite.aspx", "");

                Pick(Field<DropDownList>(p, "ddl_SortIDA"), root);
                Pick(Field<DropDownList>(p, "ddl_SortIDB"), b);
                // Unite gives 2 and a message when category A has children, as the root does here.
                Assert.Equal(2, Call(p, "Unite", true));
                Assert.Equal("只有叶子栏目中的文章才可以转移", Info(p));

                Pick(Field<DropDownList>(p, "ddl_SortIDA"), a);
                // With leaf A it gives 0: both articles move to B, A's row is deleted and the
                // root's ChildCount falls by one.
                Assert.Equal(0, Call(p, "Unite", true));
                Assert.Equal("2|0", Site.Sql("select count(*) from xn_Article where SortID=" + b) + "|" + Sort("并甲", "count(*)"));
                Assert.Equal(int.Parse(count) - 1, int.Parse(Site.Sql("select ChildCount from xn_Sort where id=" + root)));
            });
        }

        /// <summary>Saves one_edit.aspx?.. with a name and HTML path; returns its message.</summary>
        static string SaveOne(string query, string caption, string htmlUrl)
        {
            var p = Page<one_edit>("one_edit.aspx", query);
            // ViewState is protected on Control, so it is read by reflection.
            var state = (StateBag)typeof(Control).GetProperty("ViewState", Any).GetValue(p);
            // The query minus "&edit=1" serves as the WHERE clause: "id=5&edit=1" gives "id=5";
            // for id=0 no row exists and the value is an empty string.
            state["HtmlUrl"] = Site.Sql("select HtmlUrl from xn_One where " + query.Replace("&edit=1", ""));
            Field<TextBox>(p, "txt_Caption").Text = caption;
            Field<TextBox>(p, "txt_HtmlUrl").Text = htmlUrl;
            // The angle brackets check that the description is HTML-encoded in the written page.
            Field<TextBox>(p, "txt_Description").Text = "关于 <本站>";
            Pick(Field<ListBox>(p, "lb_OneTemplet"), "~/xn_m/talnevia/one.html");
            Call(p, "but_Save_Click", null, EventArgs.Empty);
            return Info(p);
        }

        [Fact]
        public void SinglePageIsWrittenFromItsTemplateAndMovedOnEdit()
        {
            Site.Run(() =>
            {
                // "one_t/about.htm" is refused with a message; "one_t/about.html" is saved, stored
                // as "~/one_t/about.html" and written from the template.
                Assert.Equal("自定义文件路径必须为完整路径！如“~/beyond/chaoyue.html”", SaveOne("id=0", "单页", "one_t/about.htm"));
                Assert.Null(SaveOne("id=0", "单页", "one_t/about.html"));
                string id = Site.Sql("select id from xn_One where HtmlUrl='~/one_t/about.html'");
                string html = File.ReadAllText(Site.Root + "one_t/about.html");
                Assert.Contains("<title>单页-", html);
                Assert.Contains("<meta name=\"keywords\" content=\"单页\" />", html);
                Assert.Contains("<p>关于 &lt;本站&gt;</p>", html);
                Assert.DoesNotContain("{$", html);

                // A path already held by another single page is refused.
                Assert.Equal("此文件名已经存在,请修改文件名！", SaveOne("id=0", "单页二", "~/one_t/about.html"));
                // The edit moves the page: the old file is deleted and the new one is written
                // under the new title.
                Assert.Null(SaveOne("id=" + id + "&edit=1", "单页改", "~/one_t/us.html"));
                Assert.False(File.Exists(Site.Root + "one_t/about.html"));
                Assert.Contains("<title>单页改-", File.ReadAllText(Site.Root + "one_t/us.html"));

                // Deleting through the list page also removes the written file.
                Call(Page<xn_sort_one_list>("one_list.aspx", "del=" + id), "init");
                Assert.False(File.Exists(Site.Root + "one_t/us.html"));
            });
        }
    }
}
