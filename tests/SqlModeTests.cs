/*
 * Tests drive the expression editor dialog in SQL mode through its menu and status bar items, with
 * each body run on the shared UI thread by Ui.Run. Each test instance gets two new temporary
 * folders from the field initializers. The constructor fills them with query files, a malformed
 * property bag, and two data source files that differ only in password. Open points a new form at
 * those folders, and Entry and Pick find a check item under a named submenu by its caption. Dialog
 * text is read from Ui.Messages, and input box answers are queued in Ui.Answers before the click
 * that opens the box.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Belveza.Parsers.Expressions.UI;
using DevExpress.XtraBars;
using Xunit;

namespace Belveza.Parsers.Expressions.Tests
{
    /// <summary>
    /// The dialog in SQL mode over a temporary query folder and a data source folder that points at
    /// the local PostgreSQL that scripts/postgres.sh prepares.
    /// </summary>
    public class SqlModeTests : IDisposable
    {
        /// <summary>
        /// Each folder sits under its own GUID parent, which Dispose deletes. FullName gives the
        /// absolute path that the assertions compare with form.ActiveQueryFile.
        /// </summary>
        private readonly string m_queries = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "queries")).FullName;
        private readonly string m_sources = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "sources")).FullName;
        private const string Query = "select name from customers where age > @MinAge order by id";

        public SqlModeTests()
        {
            File.WriteAllText(Path.Combine(m_queries, "customers.sql"), Query);
            // The "broken" query has a bag file whose text cannot load, so picking it takes the
            // bag error path.
            File.WriteAllText(Path.Combine(m_queries, "broken.sql"), "select 1");
            File.WriteAllText(Path.Combine(m_queries, "broken.propertyBag"), "<not a bag");
            // The two sources are identical except for the password, so "wrong" reaches the server
            // and fails authentication in DataSourceCheck.
            File.WriteAllText(Path.Combine(m_sources, "local.xml"), DataSourceXml("belveza"));
            File.WriteAllText(Path.Combine(m_sources, "wrong.xml"), DataSourceXml("wrong"));
        }

        public void Dispose()
        {
            // GetDirectoryName drops the "queries" or "sources" leaf, so the whole GUID folder
            // goes. The recursive flag is needed because the folders still hold files.
            Directory.Delete(Path.GetDirectoryName(m_queries), true);
            Directory.Delete(Path.GetDirectoryName(m_sources), true);
        }

        private static string DataSourceXml(string password)
        {
            return "<DataSource><ConnectionType>Npgsql.NpgsqlConnection, Npgsql</ConnectionType><ConnectionString>Host=127.0.0.1;Port=5432;Username=belveza;Password="
                + password + ";Database=belveza</ConnectionString></DataSource>";
        }

        /// <summary>
        /// The multi flag goes to the constructor. Tests using true work through form.PropertyBags,
        /// and tests using false work through form.PropertyBag.
        /// </summary>
        private FormExpressionEditor Open(bool multi = true)
        {
            FormExpressionEditor form = new FormExpressionEditor(FormExpressionEditor.ExpressionEditorViewMode.SQLEditor, multi);
            form.ExpressionDir = m_queries;
            form.DataSourcesDir = m_sources;
            Ui.Show(form);
            return form;
        }

        private static BarCheckItem Entry(FormExpressionEditor form, string menu, string caption)
        {
            BarSubItem subItem = Ui.Get<BarSubItem>(form, menu);
            // OfType skips items that are not check items, and Single fails the test if no entry
            // or more than one entry has the caption.
            return Enumerable.Range(0, subItem.ItemLinks.Count).Select(i => subItem.ItemLinks[i].Item).OfType<BarCheckItem>().Single(i => i.Caption == caption);
        }

        private static void Pick(FormExpressionEditor form, string menu, string caption)
        {
            // Unlike Ui.Click, this does not pump messages afterwards, so the assertions see the
            // state the click handler leaves behind.
            Entry(form, menu, caption).PerformClick();
        }

        [Fact]
        public void Queries_ListsQueryFilesAndLoadsOneWithItsBags()
        {
            Ui.Run(() =>
            {
                FormExpressionEditor form = Open();
                Assert.Equal("SQL query editor", form.Text);
                BarSubItem queries = Ui.Get<BarSubItem>(form, "miExpressionItems");
                // Only the .sql files are expected as entries, in this order. Bag and source files
                // do not appear.
                Assert.Equal(new[] { "broken", "customers" }, Enumerable.Range(0, queries.ItemLinks.Count).Select(i => queries.ItemLinks[i].Item.Caption));
                Pick(form, "miExpressionItems", "broken");
                // A bag that fails to load still leaves exactly one empty bag and shows exactly
                // one error message.
                ExpressionPropertyBag empty = Assert.Single(form.PropertyBags);
                Assert.Empty(empty.Properties);
                Assert.StartsWith("Error loading property bag file: ", Assert.Single(Ui.Messages));
                Ui.Click(form, "miSave");
                // Saving after the failed load must leave the unreadable bag file byte for byte as
                // it was.
                Assert.Equal("<not a bag", File.ReadAllText(Path.Combine(m_queries, "broken.propertyBag")));
                Pick(form, "miExpressionItems", "customers");
                Assert.Equal(Query, form.ExpressionText);
                Assert.Equal(Path.Combine(m_queries, "customers.sql"), form.ActiveQueryFile);
                Assert.True(Entry(form, "miExpressionItems", "customers").Checked);
                Assert.False(Entry(form, "miExpressionItems", "broken").Checked);
                // Switching queries moves the check mark. A query without a bag file also gets a
                // single empty bag.
                Assert.Empty(Assert.Single(form.PropertyBags).Properties);
            });
        }

        [Fact]
        public void Save_WritesTheQueryAndItsBagsWhichLoadAgainWithTheirTypes()
        {
            DateTime when = new DateTime(2026, 12, 24, 15, 4, 5);
            Ui.Run(() =>
            {
                FormExpressionEditor form = Open();
                Pick(form, "miExpressionItems", "customers");
                // The values cover int, string with an apostrophe, double, bool, DateTime and
                // null. Assert.Equal on object arrays uses Equals, so 30 read back as a long or a
                // string would fail.
                form.PropertyBags[0].Properties.Add(Ui.Prop("MinAge", 30));
                form.PropertyBags[0].Properties.Add(Ui.Prop("Name", "O'Neil"));
                ExpressionPropertyBag second = new ExpressionPropertyBag();
                second.Properties.Add(Ui.Prop("Rate", 1.5));
                second.Properties.Add(Ui.Prop("Active", true));
                second.Properties.Add(Ui.Prop("When", when));
                second.Properties.Add(Ui.Prop("Nothing", null));
                form.PropertyBags.Add(second);
                form.ExpressionText = "select 2";
                Ui.Click(form, "miSave");
                Assert.Empty(Ui.Messages);
                Assert.True(File.Exists(Path.Combine(m_queries, "customers.propertyBag")));

                // A second form reads the files fresh. Both forms are disposed by Ui.Run when the
                // body ends.
                FormExpressionEditor again = Open();
                Pick(again, "miExpressionItems", "customers");
                Assert.Equal("select 2", again.ExpressionText);
                Assert.Equal(2, again.PropertyBags.Count);
                Assert.Equal(new object[] { 30, "O'Neil" }, again.PropertyBags[0].Properties.Select(p => p.Value));
                Assert.Equal(new object[] { 1.5, true, when, null }, again.PropertyBags[1].Properties.Select(p => p.Value));
                Assert.Equal(new[] { "Rate", "Active", "When", "Nothing" }, again.PropertyBags[1].Properties.Select(p => p.Name));
            });
        }

        [Fact]
        public void NewQuery_RefusesBadNamesAndCreatesAndChecksAGoodOne()
        {
            Ui.Run(() =>
            {
                FormExpressionEditor form = Open(multi: false);
                Pick(form, "miExpressionItems", "customers");
                // Each click consumes one queued answer: a blank name, one with a path separator,
                // and an existing name. Each adds one message, in this order.
                foreach (string name in new[] { " ", "a/b", "customers" })
                {
                    Ui.Answers.Enqueue(name);
                    Ui.Click(form, "miNewQuery");
                }
                Assert.Equal(new[] { "Please enter a query name.", "The query name contains invalid file name characters.", "A query with this name already exists. Creation was cancelled." }, Ui.Messages);
                // The surrounding spaces are trimmed, because the file is expected as orders.sql.
                Ui.Answers.Enqueue(" orders ");
                Ui.Click(form, "miNewQuery");
                Assert.Equal(Path.Combine(m_queries, "orders.sql"), form.ActiveQueryFile);
                Assert.True(Entry(form, "miExpressionItems", "orders").Checked);
                // Creating a query writes an empty .sql file at once and makes it the active,
                // checked entry.
                Assert.Equal(string.Empty, File.ReadAllText(form.ActiveQueryFile));
                form.PropertyBag.Properties.Add(Ui.Prop("MinAge", 1));
                Ui.Click(form, "miSave");
                Assert.Contains("MinAge", File.ReadAllText(Path.Combine(m_queries, "orders.propertyBag")));
            });
        }

        [Fact]
        public void Save_WithoutActiveQueryAsksANameFirst()
        {
            Ui.Run(() =>
            {
                FormExpressionEditor form = Open();
                form.ExpressionText = "select 3";
                // With no active query, saving first opens the name prompt. The answer names both
                // the .sql file and the bag file.
                Ui.Answers.Enqueue("third");
                Ui.Click(form, "miSave");
                Assert.Equal("select 3", File.ReadAllText(Path.Combine(m_queries, "third.sql")));
                Assert.True(File.Exists(Path.Combine(m_queries, "third.propertyBag")));
            });
        }

        [Fact]
        public void DataSources_ConnectAndShowTheSourceOrTheProblem()
        {
            Ui.Run(() =>
            {
                FormExpressionEditor form = Open();
                Pick(form, "miDataSources", "local");
                // Picking "local" opens a connection. Its file path then shows in the status bar
                // label.
                Assert.Equal(ConnectionState.Open, form.ActiveConnection.State);
                Assert.Equal(Path.Combine(m_sources, "local.xml"), Ui.Get<BarStaticItem>(form, "lblDataSource").Caption);
                Assert.Equal(BarItemVisibility.Always, Ui.Get<BarStaticItem>(form, "lblDataSource").Visibility);
                DataSourceCheck(form);
            });
        }

        /// <summary>
        /// Called after "local" is connected. A failed pick clears ActiveDataSource rather than
        /// keeping the previous source, and leaves the entry unchecked. Assert.Single requires that
        /// nothing else in the test showed a message, so the error text appears only when
        /// lblProblem is clicked.
        /// </summary>
        private static void DataSourceCheck(FormExpressionEditor form)
        {
            Pick(form, "miDataSources", "wrong");
            Assert.Null(form.ActiveDataSource);
            Assert.False(Entry(form, "miDataSources", "wrong").Checked);
            Assert.Equal(BarItemVisibility.Always, Ui.Get<BarStaticItem>(form, "lblProblem").Visibility);
            Ui.Click(form, "lblProblem");
            Assert.Contains("password authentication failed", Assert.Single(Ui.Messages));
        }

        [Fact]
        public void Test_RunsTheQueryWithTheBagsValuesAndShowsTheRows()
        {
            Ui.Run(() =>
            {
                // No source is picked here, yet after the run "local" is expected to be checked.
                FormExpressionEditor form = Open(multi: false);
                form.ExpressionText = Query;
                form.PropertyBag.Properties.Add(Ui.Prop("MinAge", 40));
                Ui.Click(form, "miTestExpression");
                Assert.Empty(Ui.Messages);
                DataTable table = (DataTable)Ui.Get<DevExpress.XtraGrid.GridControl>(form, "gcData").DataSource;
                // The two names depend on the rows in the local database with age above 40,
                // ordered by id.
                Assert.Equal(new[] { "Carla de Vries", "Daan Peters" }, table.Rows.Cast<DataRow>().Select(r => r["name"]));
                Assert.Equal("2 record(s)", Ui.Get<BarStaticItem>(form, "lblItemCount").Caption);
                Assert.True(Entry(form, "miDataSources", "local").Checked);

                // The bad query and the empty text each add one message, and the index checks rely
                // on that order.
                form.ExpressionText = "select nothing from nowhere";
                Ui.Click(form, "miTestExpression");
                form.ExpressionText = string.Empty;
                Ui.Click(form, "miTestExpression");
                Assert.StartsWith("Error running SQL: ", Ui.Messages[0]);
                Assert.Equal("No SQL has been entered", Ui.Messages[1]);
            });
        }

        [Fact]
        public void Test_WithoutADataSourceSaysSo()
        {
            Ui.Run(() =>
            {
                // No folders are set and no source exists, so the test can only report the missing
                // connection.
                FormExpressionEditor form = new FormExpressionEditor(FormExpressionEditor.ExpressionEditorViewMode.SQLEditor);
                Ui.Show(form);
                form.ExpressionText = "select 1";
                Ui.Click(form, "miTestExpression");
                Assert.Equal("No connection to a data source", Assert.Single(Ui.Messages));
            });
        }

        [Fact]
        public void Parse_ShowsTheSqlWithItsVariablesReplaced()
        {
            Ui.Run(() =>
            {
                FormExpressionEditor form = new FormExpressionEditor(FormExpressionEditor.ExpressionEditorViewMode.SQLEditor);
                Ui.Show(form);
                form.ExpressionText = "select * from t where name = @Name and age > @MinAge";
                form.PropertyBag.Properties.Add(Ui.Prop("Name", "O'Neil"));
                form.PropertyBag.Properties.Add(Ui.Prop("MinAge", 30));
                Ui.Click(form, "miParseExpression");
                // The parse result replaces @Name with a quoted literal with its apostrophe
                // doubled, and @MinAge with the bare number.
                Assert.Equal("select * from t where name = 'O''Neil' and age > 30", Assert.Single(Ui.Messages));
            });
        }
    }
}
