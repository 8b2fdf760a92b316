/*
 * A small dialog for one property-bag value: the user types its text and picks its type. OK
 * converts the text to that type with the invariant culture, and Cancel leaves Value unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors;


namespace Belveza.Parsers.Expressions.UI
{
    public partial class FormObjectInput : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// The entry that gives null. Selecting it disables the text box.
        /// </summary>
        private const string NullTypeName = "(null)";

        /// <summary>
        /// The types a property bag keeps, in the order cboType lists them, followed by NullTypeName.
        /// </summary>
        private static readonly Type[] m_types = { typeof(string), typeof(int), typeof(double), typeof(bool), typeof(DateTime) };

        /// <summary>
        /// Dates are shown to full precision; a zero fraction is left out, as in
        /// "2024-05-01 13:45:00".
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.FFFFFFF";

        private object m_value;

        public FormObjectInput()
        {
            this.InitializeComponent();
            foreach (Type type in m_types)
            {
                this.cboType.Items.Add(type.Name);
            }
            this.cboType.Items.Add(NullTypeName);
            this.ShowValue();
        }

        /// <summary>
        /// Setting it shows the value's text and type. Null opens on the "(null)" entry, and a type
        /// outside the list opens as String with its invariant text. Only OK changes it.
        /// </summary>
        public object Value
        {
            get => this.m_value;
            set
            {
                this.m_value = value;
                this.ShowValue();
            }
        }

        private void ShowValue()
        {
            object value = this.m_value;
            if (value == null)
            {
                this.txtValue.Text = string.Empty;
                this.cboType.SelectedItem = NullTypeName;
            }
            else
            {
                int index = Array.IndexOf(m_types, value.GetType());
                this.cboType.SelectedIndex = index < 0 ? 0 : index;
                if (value is DateTime date)
                {
                    this.txtValue.Text = date.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
                }
                else if (value is double number)
                {
                    this.txtValue.Text = number.ToString("R", CultureInfo.InvariantCulture);
                }
                else
                {
                    this.txtValue.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Converts text to the type named by typeName with the invariant culture. Returns false
        /// when the text does not fit that type.
        /// </summary>
        private static bool TryConvert(string text, string typeName, out object result)
        {
            result = null;
            CultureInfo inv = CultureInfo.InvariantCulture;
            string trimmed = text.Trim();
            switch (typeName)
            {
                case "String":
                    result = text;
                    return true;
                case "Int32":
                    if (int.TryParse(trimmed, NumberStyles.Integer, inv, out int i)) { result = i; return true; }
                    return false;
                case "Double":
                    if (double.TryParse(trimmed, NumberStyles.Float | NumberStyles.AllowThousands, inv, out double d)) { result = d; return true; }
                    return false;
                case "Boolean":
                    if (bool.TryParse(trimmed, out bool b)) { result = b; return true; }
                    return false;
                case "DateTime":
                    if (DateTime.TryParse(trimmed, inv, DateTimeStyles.None, out DateTime dt)) { result = dt; return true; }
                    return false;
                default:
                    return true; // the "(null)" entry
            }
        }

        private void cboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.txtValue.Enabled = !NullTypeName.Equals(this.cboType.SelectedItem);
        }

        /// <summary>
        /// Closes with OK only when the text converts. Otherwise a message tells why and the dialog
        /// stays open with the text selected.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string typeName = this.cboType.SelectedItem as string ?? NullTypeName;
            if (TryConvert(this.txtValue.Text, typeName, out object result))
            {
                this.m_value = result;
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                XtraMessageBox.Show(string.Format("\"{0}\" is not a valid {1} value.", this.txtValue.Text, typeName), "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.txtValue.Focus();
                this.txtValue.SelectAll();
            }
        }
    }
}
