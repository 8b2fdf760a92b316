/*
 * Opens the expression editor as a calling program would.
 *   Example.exe [expression] [multi]
 *   Example.exe sql QUERYDIR DATASOURCESDIR [multi]
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Belveza.Parsers.Expressions;
using Belveza.Parsers.Expressions.UI;

namespace Belveza.Parsers.Expressions.Example
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Two sample groups are built. Because the City item carries a ZipCode sub-item, the
            // tree gets a nested level. The collection is assigned to a static property of
            // FormExpressionEditor before any form is constructed.
            ExpressionGroup customer = new ExpressionGroup("Customer");
            customer.Items.Add(new ExpressionItem("Name", "Ada"));
            customer.Items.Add(new ExpressionItem("Age", 42));
            ExpressionItem address = new ExpressionItem("City", "Leiden");
            address.SubItems.Add(new ExpressionItem("ZipCode", "2311"));
            customer.Items.Add(address);
            ExpressionGroup order = new ExpressionGroup("Order");
            order.Items.Add(new ExpressionItem("MinAge", 30));
            FormExpressionEditor.ExpressionGroups = new ExpressionGroupCollection { customer, order };

            // Only an exact, case-sensitive "sql" as the first argument picks the SQL view.
            // "multi" anywhere in the arguments turns on the constructor's second argument.
            bool sql = args.Length > 0 && args[0] == "sql";
            using (FormExpressionEditor form = new FormExpressionEditor(sql ? FormExpressionEditor.ExpressionEditorViewMode.SQLEditor : FormExpressionEditor.ExpressionEditorViewMode.ExpressionEditor, args.Contains("multi")))
            {
                if (sql)
                {
                    // A missing directory argument leaves that property null.
                    form.ExpressionDir = args.Length > 1 ? args[1] : null;
                    form.DataSourcesDir = args.Length > 2 ? args[2] : null;
                }
                // After the dialog closes, its result and ExpressionText are printed. Main returns
                // 0 whatever the result.
                DialogResult result = form.ShowDialog();
                Console.WriteLine(result);
                Console.WriteLine(form.ExpressionText);
            }
            return 0;
        }
    }
}
