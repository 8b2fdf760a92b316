/*
 * Drives the expression editor dialog in its default expression mode and checks what a user sees:
 * the explorer tree, the status caption, test results, the property grid, the bag navigator, the
 * functions panel toggle, and the results of save and close. The static constructor installs one
 * Customer group for every test in the class. Its sample value Age 42 feeds the evaluations that
 * the Test helper starts through the miTestExpression item. Steps reach controls and a private
 * handler by name, so renaming one of them in the form breaks these tests.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Belveza.Parsers.Expressions.UI;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace Belveza.Parsers.Expressions.Tests
{
    /// <summary>The dialog in its default mode, driven as a calling program and a user would.</summary>
    public class ExpressionModeTests
    {
        /// <summary>
        /// FormExpressionEditor.ExpressionGroups is static, so every form created in this class
        /// sees the same Customer group. Age is added before City, which is why the tree shows Age
        /// as the group's first child and City as its second.
        /// </summary>
        static ExpressionModeTests()
        {
            ExpressionGroup customer = new ExpressionGroup("Customer");
            customer.Items.Add(new ExpressionItem("Age", 42));
            ExpressionItem city = new ExpressionItem("City", "Leiden");
            city.SubItems.Add(new ExpressionItem("ZipCode", "2311"));
            customer.Items.Add(city);
            FormExpressionEditor.ExpressionGroups = new ExpressionGroupCollection { customer };
        }

        /// <summary>
        /// Sets the text, clicks the test item and returns the one message that click produced.
        /// Assert.Single fails the test if the click yields no message or several.
        /// </summary>
        private static string Test(FormExpressionEditor form, string text)
        {
            form.ExpressionText = text;
            // Cleared before the click so that earlier messages do not count toward the single one
            // expected.
            Ui.Messages.Clear();
            Ui.Click(form, "miTestExpression");
            return Assert.Single(Ui.Messages);
        }

        [Fact]
        public void Open_ShowsCaptionAndTreeOfFunctionsAndGroups()
        {
            Ui.Run(() =>
            {
                FormExpressionEditor form = new FormExpressionEditor();
                Ui.Show(form);
                Assert.Equal("Expression editor", form.Text);
                // Exactly one root is expected; under it the built-in Functions node comes before
                // the static Customer group.
                TreeNode root = Assert.Single(Ui.Get<TreeView>(form, "tvExpressions").Nodes.Cast<TreeNode>());
                Assert.Equal("Expression Explorer", root.Text);
                Assert.Equal(new[] { "Functions", "Customer" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                TreeNode text = root.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Text");
                Assert.Contains("Left", text.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // Index 1 because Age was added first. ZipCode comes from City's SubItems, so sub
                // items appear as child nodes.
                TreeNode city = root.Nodes[1].Nodes[1];
                Assert.Equal("City", city.Text);
                Assert.Equal("ZipCode", city.Nodes[0].Text);
            });
        }

        [Fact]
        public void TreeNode_SelectShowsItInStatusBarAndDoubleClickAppendsIt()
        {
            Ui.Run(() =>
            {
                FormExpressionEditor form = new FormExpressionEditor();
                Ui.Show(form);
                TreeView tree = Ui.Get<TreeView>(form, "tvExpressions");
                // The path runs from the root to Functions, then to its Text category, then to the
                // Left function.
                TreeNode left = tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Text").Nodes.Cast<TreeNode>().Single(n => n.Text == "Left");
                tree.SelectedNode = left;
                // A selected function shows its signature with parameter names, not a value.
                Assert.Equal("Left(text, length)", Ui.Get<BarStaticItem>(form, "lblValue").Caption);
                form.ExpressionText = "1 + ";
                // The double-click handler is non-public, so it is invoked through reflection with
                // the tree as sender; it acts on the selected node.
                typeof(FormExpressionEditor).GetMethod("tvExpressions_DoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { tree, EventArgs.Empty });
                // Root, then Customer, then Age: a group item shows its name and sample value in
                // the status bar.
                tree.SelectedNode = tree.Nodes[0].Nodes[1].Nodes[0];
                Assert.Equal("Age = 42", Ui.Get<BarStaticItem>(form, "lblValue").Caption);
                typeof(FormExpressionEditor).GetMethod("tvExpressions_DoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { tree, EventArgs.Empty });
                // Both inserts are appended with no separator. A function inserts its full
                // signature, while an item inserts only its name, not the "= 42" shown in the
                // status bar.
                Assert.Equal("1 + Left(text, length)Age", form.ExpressionText);
            });
        }

        [Fact]
        public void Test_EvaluatesWithTheBagOrTheGroupsSampleValuesAndReportsProblems()
        {
            Ui.Run(() =>
            {
                FormExpressionEditor form = new FormExpressionEditor();
                Ui.Show(form);
                Assert.Equal("Expression is ok: 3 (Int32)", Test(form, "1 + 2"));
                // No bag value exists yet, so the group's sample value is used: 42 + 1 = 43,
                // reported with its type.
                Assert.Equal("Expression is ok: 43 (Int32)", Test(form, "Age + 1"));
                form.PropertyBag.Properties.Add(Ui.Prop("Age", 7.5));
                // Once the bag defines Age as 7.5 it replaces the sample value: 7.5 + 1 = 8.5, and
                // the result type becomes Double.
                Assert.Equal("Expression is ok: 8.5 (Double)", Test(form, "Age + 1"));
                // Left with one argument is a check error, not a parse error, and the missing
                // parameter name appears on its own line.
                Assert.Equal("Error while checking expression:\r\nlength", Test(form, "Left(\"abc\")"));
                // An unknown name fails while parsing, before any check runs.
                Assert.StartsWith("Error while parsing expression: ", Test(form, "Nope + 1"));
            });
        }

        [Fact]
        public void PropertyGrid_ValueButtonEditsTheValueAndTypeColumnShowsItsType()
        {
            Ui.Run(() =>
            {
                FormExpressionEditor form = new FormExpressionEditor();
                Ui.Show(form);
                ExpressionProperty prop = Ui.Prop("x", "abc");
                form.PropertyBag.Properties.Add(prop);
                GridView view = Ui.Get<GridView>(form, "gvPropertyBag");
                GridColumn type = Ui.Get<GridColumn>(form, "gcolType");
                // For text, the type column adds the length in parentheses: "abc" gives 3.
                Assert.Equal("System.String (3)", view.GetRowCellValue(0, type));

                string opened = null;
                // Starts as Abort so that a handler that never ran cannot pass for the None
                // expected after the rejected input.
                DialogResult afterBadText = DialogResult.Abort;
                Ui.OnDialog = dialog =>
                {
                    // The opened guard makes the handler act only on the first FormObjectInput it
                    // sees; every other dialog is ignored.
                    if (opened != null || !(dialog is FormObjectInput))
                    {
                        return;
                    }
                    TextBox text = Ui.Get<TextBox>(dialog, "txtValue");
                    Button ok = Ui.Get<Button>(dialog, "btnOK");
                    opened = text.Text;
                    Ui.Get<ComboBox>(dialog, "cboType").SelectedItem = "Int32";
                    // "4x" cannot become an Int32, so the first OK must leave the dialog open with
                    // DialogResult None and one message. The second OK, with "42", is accepted.
                    text.Text = "4x";
                    ok.PerformClick();
                    afterBadText = dialog.DialogResult;
                    text.Text = "42";
                    ok.PerformClick();
                };
                view.FocusedRowHandle = 0;
                view.FocusedColumn = Ui.Get<GridColumn>(form, "gcolValue");
                view.ShowEditor();
                ((ButtonEdit)view.ActiveEditor).PerformClick();
                view.CloseEditor();
                Assert.Equal("abc", opened);
                Assert.Equal(DialogResult.None, afterBadText);
                Assert.Equal("\"4x\" is not a valid Int32 value.", Assert.Single(Ui.Messages));
                // The stored value is the Int32 42, not the text, and the type column drops the
                // length suffix for a non-text value.
                Assert.Equal(42, prop.Value);
                Assert.Equal("System.Int32", view.GetRowCellValue(0, type));

                // Row handle 1 lies past the one existing property. Entering a name there and
                // committing the row adds a second property whose value is still null, shown as
                // "<Null>".
                view.FocusedRowHandle = 1;
                view.FocusedColumn = Ui.Get<GridColumn>(form, "gcolName");
                view.ShowEditor();
                view.ActiveEditor.EditValue = "y";
                view.UpdateCurrentRow();
                Assert.Equal("y", form.PropertyBag.Properties[1].Name);
                Assert.Equal("<Null>", view.GetRowCellValue(1, type));
            });
        }

        [Fact]
        public void Navigator_SelectsTheBagThatTestUses()
        {
            Ui.Run(() =>
            {
                // With several bags allowed, the navigator is visible and its position chooses
                // which bag PropertyBag returns and Test evaluates against.
                FormExpressionEditor form = new FormExpressionEditor(multiplePropertyBagsDefault: true);
                Ui.Show(form);
                form.PropertyBags[0].Properties.Add(Ui.Prop("x", 1));
                ExpressionPropertyBag second = new ExpressionPropertyBag();
                second.Properties.Add(Ui.Prop("x", 2));
                form.PropertyBags.Add(second);
                DevExpress.XtraEditors.DataNavigator navigator = Ui.Get<DevExpress.XtraEditors.DataNavigator>(form, "dataNavigator1");
                Assert.True(navigator.Visible);
                navigator.Position = 1;
                Assert.Same(second, form.PropertyBag);
                // The bag at position 1 has x = 2, so x * 10 = 20; position 0 gives 1 * 10 = 10.
                Assert.Equal("Expression is ok: 20 (Int32)", Test(form, "x * 10"));
                navigator.Position = 0;
                Assert.Equal("Expression is ok: 10 (Int32)", Test(form, "x * 10"));
                // Remove is pressed in SQL editor mode with the bag panel shown, while position 0
                // is current. Back in expression mode, the second bag is current and x * 10 gives
                // 20 again.
                form.ViewMode = FormExpressionEditor.ExpressionEditorViewMode.SQLEditor;
                Ui.Get<DockPanel>(form, "dpPropertyBag").Show();
                Ui.Get<Button>(navigator.Buttons.Remove, "Button").PerformClick();
                form.ViewMode = FormExpressionEditor.ExpressionEditorViewMode.ExpressionEditor;
                Assert.Same(second, form.PropertyBag);
                Assert.Equal("Expression is ok: 20 (Int32)", Test(form, "x * 10"));
            });
        }

        [Fact]
        public void HideFunctions_TogglesTheTreePanelAndCaption()
        {
            Ui.Run(() =>
            {
                FormExpressionEditor form = new FormExpressionEditor();
                Ui.Show(form);
                DockPanel panel = Ui.Get<DockPanel>(form, "dpExpressions");
                // Each click flips the panel between Hidden and Visible, and the caption names
                // what the next click will do.
                Ui.Click(form, "miToggleExpressionTree");
                Assert.Equal(DockVisibility.Hidden, panel.Visibility);
                Assert.Equal("Show functions", Ui.Get<BarItem>(form, "miToggleExpressionTree").Caption);
                Ui.Click(form, "miToggleExpressionTree");
                Assert.Equal(DockVisibility.Visible, panel.Visibility);
                Assert.Equal("Hide functions", Ui.Get<BarItem>(form, "miToggleExpressionTree").Caption);
            });
        }

        [Fact]
        public void SaveAndClose_HideTheDialogWithTheirResult()
        {
            Ui.Run(() =>
            {
                FormExpressionEditor form = new FormExpressionEditor();
                // Setting the text turns a bare "\n" into "\r\n", even before the form is shown.
                form.ExpressionText = "a\nb";
                Assert.Equal("a\r\nb", form.ExpressionText);
                Ui.Show(form);
                // Save sets OK and hides the form, which is then shown again below. Close then
                // sets Cancel and hides it too.
                Ui.Click(form, "miSave");
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.False(form.Visible);
                Ui.Show(form);
                Ui.Click(form, "miClose");
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.False(form.Visible);
            });
        }
    }
}
