// Stand-in for the DevExpress XtraEditors controls, each on the Windows Forms control it resembles.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    public enum ImageLocation { Default, MiddleCenter, MiddleLeft, MiddleRight }

    /// <summary>
    /// Mono raises a modal form's Closing as soon as its DialogResult is set, in the middle of the
    /// handler that sets it, and again for each later set or Close(). .NET closes the dialog once
    /// that handler has returned and raises Closing once. The stand-in keeps .NET's order, so the
    /// forms' Closing handlers see the state their click handlers leave.
    /// </summary>
    public class XtraForm : Form
    {
        private static readonly FieldInfo m_dialogResult = typeof(Form).GetField("dialog_result", BindingFlags.NonPublic | BindingFlags.Instance);

        public AppearanceObject Appearance => new AppearanceObject(this);

        public new DialogResult DialogResult
        {
            get { return base.DialogResult; }
            set
            {
                if (m_dialogResult == null || !Modal)
                {
                    base.DialogResult = value;
                    return;
                }
                m_dialogResult.SetValue(this, value);
                // Set again once the handler has returned: Mono then closes the dialog, even a
                // disabled one, as .NET does.
                if (value != DialogResult.None)
                    BeginInvoke(new Action(() =>
                    {
                        if (Visible && base.DialogResult != DialogResult.None)
                            base.DialogResult = base.DialogResult;
                    }));
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (e.Cancel && m_dialogResult != null)
                m_dialogResult.SetValue(this, DialogResult.None);
        }
    }

    /// <summary>
    /// A label that fits its text: in width by default, in height (wrapping) with
    /// LabelAutoSizeMode.Vertical, not at all with None.
    /// </summary>
    public class LabelControl : Label
    {
        private LabelAutoSizeMode m_autoSizeMode;

        public LabelControl()
        {
            AutoSize = true;
        }

        public AppearanceObject Appearance => new AppearanceObject(this);

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return m_autoSizeMode; }
            set
            {
                m_autoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
                Height = Height;
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (m_autoSizeMode == LabelAutoSizeMode.Vertical)
                height = TextRenderer.MeasureText(Text, Font, new Size(width, 0), TextFormatFlags.WordBreak).Height;
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Height = Height;
        }

        /// <summary>Mono stops drawing the siblings of a window sized to nothing, as an empty label is.</summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = base.GetPreferredSize(proposedSize);
            return new Size(Math.Max(size.Width, 1), size.Height);
        }
    }

    public class GroupControl : GroupBox, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class SimpleButton : Button
    {
        /// <summary>Gives the button's DialogResult to its XtraForm the way .NET does (see XtraForm).</summary>
        protected override void OnClick(EventArgs e)
        {
            var form = FindForm() as XtraForm;
            DialogResult result = DialogResult;
            if (form == null || result == DialogResult.None)
            {
                base.OnClick(e);
                return;
            }
            form.DialogResult = result;
            DialogResult = DialogResult.None;
            base.OnClick(e);
            DialogResult = result;
        }

        public AppearanceObject Appearance => new AppearanceObject(this);
        public BorderStyles ButtonStyle { get; set; }
        public ImageLocation ImageLocation { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    /// <summary>The editor settings of the DevExpress controls ("Properties").</summary>
    public class RepositoryItem : ISupportInitialize
    {
        private readonly Control m_control;

        public RepositoryItem(Control control)
        {
            m_control = control;
        }

        public AppearanceObject Appearance => new AppearanceObject(m_control);
        public BorderStyles BorderStyle { get; set; }
        public bool ReadOnly { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private readonly TextBox m_owner;

        public RepositoryItemTextEdit(TextBox owner) : base(owner)
        {
            m_owner = owner;
        }

        public char PasswordChar
        {
            get { return m_owner.PasswordChar; }
            set { m_owner.PasswordChar = value; }
        }
    }

    /// <summary>
    /// A text box whose EditValueChanging handlers see each new text first and may cancel it,
    /// which puts the previous text back.
    /// </summary>
    public class TextEdit : TextBox
    {
        private string m_value = "";
        private bool m_reverting;

        public TextEdit()
        {
            Properties = new RepositoryItemTextEdit(this);
        }

        public event ChangingEventHandler EditValueChanging;
        public event EventHandler EditValueChanged;

        public RepositoryItemTextEdit Properties { get; }

        public object EditValue
        {
            get { return Text; }
            set { Text = value == null ? "" : value.ToString(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (m_reverting || Text == m_value)
                return;
            var args = new ChangingEventArgs(m_value, Text);
            EditValueChanging?.Invoke(this, args);
            if (args.Cancel)
            {
                m_reverting = true;
                Text = m_value;
                SelectionStart = m_value.Length;
                m_reverting = false;
                return;
            }
            m_value = Text;
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, e);
        }
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        private readonly ComboBox m_owner;

        public RepositoryItemComboBox(ComboBox owner) : base(owner)
        {
            m_owner = owner;
        }

        public ComboBox.ObjectCollection Items => m_owner.Items;
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();

        public TextEditStyles TextEditStyle
        {
            get { return m_owner.DropDownStyle == ComboBoxStyle.DropDownList ? TextEditStyles.DisableTextEditor : TextEditStyles.Standard; }
            set { m_owner.DropDownStyle = value == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList; }
        }
    }

    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            Properties = new RepositoryItemComboBox(this);
        }

        public RepositoryItemComboBox Properties { get; }

        /// <summary>The selected item; a value that is not in the list selects nothing.</summary>
        public object EditValue
        {
            get { return SelectedItem; }
            set { SelectedIndex = value == null ? -1 : Items.IndexOf(value); }
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckBox m_owner;

        public RepositoryItemCheckEdit(CheckBox owner) : base(owner)
        {
            m_owner = owner;
        }

        public string Caption
        {
            get { return m_owner.Text; }
            set { m_owner.Text = value; }
        }

        public HorzAlignment GlyphAlignment { get; set; }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit(this);
        }

        public RepositoryItemCheckEdit Properties { get; }
    }

    public class HyperLinkEdit : LinkLabel
    {
        public HyperLinkEdit()
        {
            Properties = new RepositoryItem(this);
        }

        public RepositoryItem Properties { get; }

        public object EditValue
        {
            get { return Text; }
            set { Text = value == null ? "" : value.ToString(); }
        }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public RepositoryItemProgressBar(Control owner) : base(owner)
        {
        }

        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public ProgressViewStyle ProgressViewStyle { get; set; }
    }

    /// <summary>A bar filled in the start colour up to Value of Maximum.</summary>
    public class ProgressBarControl : Control
    {
        private int m_value;

        public ProgressBarControl()
        {
            Properties = new RepositoryItemProgressBar(this);
            DoubleBuffered = true;
            SetStyle(ControlStyles.Selectable, false);
        }

        public RepositoryItemProgressBar Properties { get; }

        public int Maximum { get; set; } = 100;

        public int Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                Invalidate();
            }
        }

        public object EditValue
        {
            get { return Value; }
            set { Value = Convert.ToInt32(value); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var brush = new SolidBrush(Properties.StartColor))
                e.Graphics.FillRectangle(brush, 0, 0, Width * Value / Maximum, Height);
        }
    }
}
