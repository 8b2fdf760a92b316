// Stand-in for DevExpress (a commercial suite no registry serves): the editors, message and
// input boxes and the data navigator that the expression editor uses, built on System.Windows.Forms.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }

    public class AppearanceObject
    {
        /// <summary>
        /// The font kept here is never applied to the form in this stub, whereas DevExpress's
        /// XtraForm draws its text with Appearance.Font when Options.UseFont is set.
        /// </summary>
        public Font Font { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }
}

namespace DevExpress.Utils.Svg
{
    /// <summary>
    /// Holds no image data in this stub, unlike DevExpress's SvgImage, which carries a vector
    /// image.
    /// </summary>
    public class SvgImage
    {
    }
}

namespace DevExpress.XtraEditors
{
    public class FormIconOptions
    {
        private readonly Form m_form;
        internal FormIconOptions(Form form) { m_form = form; }
        public bool ShowIcon { get => m_form.ShowIcon; set => m_form.ShowIcon = value; }
    }

    public class XtraForm : Form
    {
        public XtraForm() { IconOptions = new FormIconOptions(this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public FormIconOptions IconOptions { get; }
    }

    public class MemoEdit : TextBox
    {
        public MemoEdit()
        {
            Multiline = true;
            AcceptsReturn = true;
            AcceptsTab = true;
            ScrollBars = ScrollBars.Both;
            Properties = new RepositoryItemMemoEdit(this);
        }
        public RepositoryItemMemoEdit Properties { get; }
    }

    /// <summary>
    /// Shows a small modal form named "XtraMessageBoxForm": the caption, a Label "lblMessage" with the
    /// text and one button per answer ("btnOK", "btnCancel", "btnYes", "btnNo", "btnAbort", "btnRetry",
    /// "btnIgnore"). It gives the DialogResult of the button pressed (Cancel when closed otherwise).
    /// </summary>
    public static class XtraMessageBox
    {
        /// <summary>
        /// The icon argument is ignored in this stub, so no icon is shown, unlike DevExpress's
        /// XtraMessageBox.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            DialogResult[] answers =
                buttons == MessageBoxButtons.OKCancel ? new[] { DialogResult.OK, DialogResult.Cancel }
                : buttons == MessageBoxButtons.YesNo ? new[] { DialogResult.Yes, DialogResult.No }
                : buttons == MessageBoxButtons.YesNoCancel ? new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }
                : buttons == MessageBoxButtons.RetryCancel ? new[] { DialogResult.Retry, DialogResult.Cancel }
                : buttons == MessageBoxButtons.AbortRetryIgnore ? new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }
                : new[] { DialogResult.OK };
            using (Form form = new Form())
            {
                form.Name = "XtraMessageBoxForm";
                form.Text = caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                Label label = new Label { Name = "lblMessage", Text = text, Location = new Point(12, 12), MaximumSize = new Size(460, 0) };
                FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
                for (int i = answers.Length - 1; i >= 0; i--)
                {
                    Button button = new Button { Name = "btn" + answers[i], Text = answers[i].ToString(), DialogResult = answers[i] };
                    panel.Controls.Add(button);
                    if (i == 0) { form.AcceptButton = button; }
                }
                // Mono sizes an AutoSize label for one line only; the wrapped size is set instead.
                label.Size = label.GetPreferredSize(label.MaximumSize);
                form.Controls.Add(label);
                form.Controls.Add(panel);
                form.ClientSize = new Size(Math.Max(label.Width + 24, answers.Length * 85 + 20), label.Height + 24 + panel.Height);
                form.ShowDialog();
                return form.DialogResult == DialogResult.None ? DialogResult.Cancel : form.DialogResult;
            }
        }
    }

    /// <summary>Asks for one line of text; gives null when the user cancels.</summary>
    public static class XtraInputBox
    {
        public static string Show(string prompt, string caption, string defaultResponse)
        {
            using (Form form = new Form())
            {
                form.Name = "XtraInputBoxForm";
                form.Text = caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(320, 100);
                form.MinimizeBox = form.MaximizeBox = false;
                Label label = new Label { Text = prompt, Location = new Point(10, 10), AutoSize = true };
                TextBox text = new TextBox { Name = "txtInput", Text = defaultResponse, Location = new Point(10, 32), Width = 300 };
                Button ok = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(154, 66) };
                Button cancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(235, 66) };
                form.Controls.AddRange(new Control[] { label, text, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? text.Text : null;
            }
        }
    }

    public enum NavigatorButtonsTextLocation { None, Begin, Center, End }

    public class NavigatorButton
    {
        internal readonly Button Button;
        internal NavigatorButton(string text, EventHandler click)
        {
            Button = new Button { Text = text, Width = 30, Dock = DockStyle.Left };
            Button.Click += click;
        }
        public bool Visible { get => Button.Visible; set => Button.Visible = value; }
        public bool Enabled { get => Button.Enabled; set => Button.Enabled = value; }
    }

    public class NavigatorButtons
    {
        internal NavigatorButtons(DataNavigator nav)
        {
            First = new NavigatorButton("|<", (s, e) => nav.Position = 0);
            Prev = new NavigatorButton("<", (s, e) => nav.Position--);
            Next = new NavigatorButton(">", (s, e) => nav.Position++);
            Last = new NavigatorButton(">|", (s, e) => nav.Position = nav.Count - 1);
            PrevPage = new NavigatorButton("<<", (s, e) => nav.Position -= 10);
            NextPage = new NavigatorButton(">>", (s, e) => nav.Position += 10);
            Append = new NavigatorButton("+", (s, e) => nav.AppendItem());
            Remove = new NavigatorButton("-", (s, e) => nav.RemoveItem());
            // EndEdit and CancelEdit do nothing when clicked in this stub, whereas in DevExpress
            // they end or cancel the edit of the current record.
            EndEdit = new NavigatorButton("ok", null);
            CancelEdit = new NavigatorButton("x", null);
        }
        public NavigatorButton First { get; }
        public NavigatorButton PrevPage { get; }
        public NavigatorButton Prev { get; }
        public NavigatorButton Next { get; }
        public NavigatorButton NextPage { get; }
        public NavigatorButton Last { get; }
        public NavigatorButton Append { get; }
        public NavigatorButton Remove { get; }
        public NavigatorButton EndEdit { get; }
        public NavigatorButton CancelEdit { get; }
        internal NavigatorButton[] All => new[] { First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, EndEdit, CancelEdit };
    }

    /// <summary>Moves a position over a list; PositionChanged is raised on each move.</summary>
    public class DataNavigator : Panel
    {
        private readonly Label m_label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        private IList m_list;
        private int m_position = -1;

        public DataNavigator()
        {
            Buttons = new NavigatorButtons(this);
            Controls.Add(m_label);
            NavigatorButton[] all = Buttons.All;
            for (int i = all.Length - 1; i >= 0; i--)
            {
                Controls.Add(all[i].Button);
            }
        }

        public NavigatorButtons Buttons { get; }
        /// <summary>
        /// TextLocation is kept but never read here: the position text always fills the space
        /// beside the buttons, while DevExpress places it, or hides it with None, by this value.
        /// </summary>
        public NavigatorButtonsTextLocation TextLocation { get; set; }
        public event EventHandler PositionChanged;
        internal int Count => m_list?.Count ?? 0;

        public object DataSource
        {
            get => m_list;
            set
            {
                if (m_list is IBindingList old) { old.ListChanged -= OnListChanged; }
                m_list = value as IList;
                if (m_list is IBindingList list) { list.ListChanged += OnListChanged; }
                Position = 0;
                UpdateLabel();
            }
        }

        public int Position
        {
            get => m_position;
            set
            {
                int position = Math.Max(Count > 0 ? 0 : -1, Math.Min(value, Count - 1));
                if (position != m_position)
                {
                    m_position = position;
                    PositionChanged?.Invoke(this, EventArgs.Empty);
                }
                UpdateLabel();
            }
        }

        internal void AppendItem()
        {
            if (m_list is IBindingList list && list.AllowNew) { list.AddNew(); }
            Position = Count - 1;
        }

        internal void RemoveItem()
        {
            int removed = m_position;
            if (removed < 0) { return; }
            m_list.RemoveAt(removed);
            // The list's change moves the position only off the end; where it stays, another item stands there now.
            if (m_position == removed) { PositionChanged?.Invoke(this, EventArgs.Empty); }
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            Position = m_position;
        }

        private void UpdateLabel()
        {
            m_label.Text = (m_position + 1) + " of " + Count;
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.XtraEditors.Controls;

    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public bool AutoHeight { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public void BeginInit() { }
        public virtual void EndInit() { }
    }

    public class RepositoryItemMemoEdit : RepositoryItem
    {
        private readonly MemoEdit m_owner;
        internal RepositoryItemMemoEdit(MemoEdit owner) { m_owner = owner; }
        public override void EndInit()
        {
            // The font reaches the editor only when EndInit runs in this stub; in DevExpress a
            // changed Appearance.Font applies at once.
            if (Appearance.Options.UseFont && Appearance.Font != null) { m_owner.Font = Appearance.Font; }
        }
    }

    public class EditorButtonCollection : System.Collections.ObjectModel.Collection<EditorButton>
    {
        public void AddRange(EditorButton[] buttons) { foreach (EditorButton b in buttons) { Add(b); } }
    }

    /// <summary>A cell editor that shows a button; a click raises ButtonClick.</summary>
    public class RepositoryItemButtonEdit : RepositoryItem
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get; set; }
        public event ButtonPressedEventHandler ButtonClick;
        internal void RaiseButtonClick(object editor, EditorButton button = null)
        {
            ButtonClick?.Invoke(editor, new ButtonPressedEventArgs(button ?? (Buttons.Count > 0 ? Buttons[0] : null)));
        }
    }
}
